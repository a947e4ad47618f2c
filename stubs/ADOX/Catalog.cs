// Stand-in for the Jet engine's ADOX catalog (see README): skeleton, completed by the stand-in issue.
namespace ADOX
{
    public class Catalog
    {
        public object Create(string connectString) { throw new System.NotImplementedException(); }
    }
}
