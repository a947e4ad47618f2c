namespace MiveRa.DAL
{
    /// <summary>
    /// Data access implemented with Ms Access as back-end.
    /// </summary>
    public class OleDbDataAccess : SqlDataAccess
    {
        public OleDbDataAccess(IDatabase db)
            : base(db)
        {
        }
    }
}
