/*
 * Holds a fixed one-to-one character substitution over the digits and upper-case letters, built in
 * the constructor. InsertMap keeps a forward table and a reverse table in step, so a character can
 * be translated and later turned back.
 */
using System.Collections;

namespace MiveRa.Code
{
	/// <summary>
	/// Summary description for TransformMap.
	/// </summary>
	public class TransformMap
	{
		Hashtable _Map = new Hashtable();
		Hashtable _ReverseMap = new Hashtable();
		public TransformMap()
		{
			InsertMap('0', 'M');
			InsertMap('1', 'G');
			InsertMap('2', 'U');
			InsertMap('3', '8');
			InsertMap('4', 'Z');
			InsertMap('5', 'H');
			InsertMap('6', 'C');
			InsertMap('7', 'Y');
			InsertMap('8', '2');
			InsertMap('9', '3');

			InsertMap('A', 'A');
			InsertMap('B', '0');
			InsertMap('C', 'T');
			InsertMap('D', 'K');
			InsertMap('E', 'V');
			InsertMap('F', '5');
			InsertMap('G', 'N');
			InsertMap('H', 'D');
			InsertMap('I', 'P');
			InsertMap('J', 'W');
			InsertMap('K', 'F');
			InsertMap('L', 'X');
			InsertMap('M', 'E');
			InsertMap('N', 'S');
			InsertMap('O', '9');
			InsertMap('P', '6');
			InsertMap('Q', 'J');
			InsertMap('R', '4');
			InsertMap('S', 'R');
			InsertMap('T', '1');
			InsertMap('U', 'L');
			InsertMap('V', '7');
			InsertMap('W', 'I');
			InsertMap('X', 'Q');
			InsertMap('Y', 'O');
			InsertMap('Z', 'B');
		}

		/// <summary>
		/// Hashtable.Add throws on a duplicate key, so each source and each target character may
		/// appear only once; this is what keeps the reverse table an exact inverse.
		/// </summary>
		protected void InsertMap(char from, char to)
		{
			_Map.Add(from, to);
			_ReverseMap.Add(to, from);
		}

		/// <summary>
		/// Returns false and leaves to unchanged for a character outside the table.
		/// </summary>
		public bool Lookup(char from, ref char to)
		{
			object newCh = _Map[from];
			if(newCh == null)
			{
				return false;
			}
			to = (char)newCh;
			return true;
		}

		/// <summary>
		/// Unlike Lookup, an unmapped character yields null here and the unboxing cast throws
		/// NullReferenceException; GetOrgChar behaves the same way on the reverse table.
		/// </summary>
		public char GetTransferedChar(char from)
		{
			return (char)_Map[from];
		}

		public char GetOrgChar(char to)
		{
			return (char)_ReverseMap[to];
		}
	}
}
