/*
 * Maps each character of a string through a fixed substitution table and leaves characters the
 * table does not report unchanged. TransformMapEx fills the table once in its constructor, and
 * StringDecoder shares a single static instance of it across all calls.
 */
namespace MiveRa.Code
{
    public class TransformMapEx : TransformMap
    {
        /// <summary>
        /// Decode only changes characters for which Exist reports a match against the entries
        /// inserted here.
        /// </summary>
        public TransformMapEx()
        {
            InsertMap('a', '>');
            InsertMap('b', 'u');
            InsertMap('c', '(');
            InsertMap('d', '?');
            InsertMap('e', 'j');
            InsertMap('f', ',');
            InsertMap('g', 'l');
            InsertMap('h', '}');
            InsertMap('i', 'w');
            InsertMap('j', 'e');
            InsertMap('k', ' ');
            InsertMap('l', ')');
            InsertMap('m', '@');
            InsertMap('n', ';');
            InsertMap('o', 'a');
            InsertMap('p', 'x');
            InsertMap('q', '{');
            InsertMap('r', '\\');
            InsertMap('s', '|');
            InsertMap('t', 'o');
            InsertMap('u', 'i');
            InsertMap('v', '!');
            InsertMap('w', '/');
            InsertMap('x', 'n');
            InsertMap('y', '=');
            InsertMap('z', 'y');
            InsertMap(',', 'f');
            InsertMap('.', 'q');
            InsertMap('!', '<');
            InsertMap('@', 'z');
            InsertMap(';', 'g');
            InsertMap('?', 'h');
            InsertMap('/', 'c');
            InsertMap('|', 'm');
            InsertMap('\\', 'r');
            InsertMap('}', 's');
            InsertMap('{', 'd');
            InsertMap('(', '.');
            InsertMap(')', 'b');
            InsertMap('<', 'v');
            InsertMap('>', 'p');
            InsertMap(' ', 'k');
            InsertMap('=', 't');
        }
        
        /// <summary>
        /// Returns only whether Lookup found c and discards the character it writes back. The space
        /// assigned to org serves only to give the ref argument a value.
        /// </summary>
        public bool  Exist(char c)
        {
            char org = (char)32;
            return Lookup(c, ref org);
        }            
    }

    public class StringDecoder
    {
        private static TransformMapEx _map = new TransformMapEx();
        /// <summary>
        /// Builds the result one character at a time, using GetOrgChar's result when Exist reports
        /// the character as mapped and copying it otherwise. An empty input returns an empty
        /// string, and a null input throws when foreach starts.
        /// </summary>
        public static string  Decode(string str)
        {
            string dec="";
            char c, org;
            foreach (char ch in str)
            {
                c = ch;
                org = c;
                if (_map.Exist(c))
                {
                    org = _map.GetOrgChar(c);
                }
                dec += org;
            }
            return dec;
        }
    }
}
