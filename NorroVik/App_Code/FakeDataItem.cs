/*
 * Copies an IDName's ID and Name and adds a bool property that always reads true and ignores
 * writes.
 */
using MiveRa.Utils;

/// <summary>
/// Summary description for FakeDataItem
/// </summary>
public class FakeDataItem : IDName
{
    public FakeDataItem()
    {
    }
    public FakeDataItem( IDName id)
    {
        base.ID = id.ID;
        base.Name = id.Name;
    }
    public bool FakeBoolData
    {
        get{ return true; }
        set{ }
    }
}
