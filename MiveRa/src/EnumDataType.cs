/*
 * Field data types with explicit numbers; 9 is skipped and PickList is 10.
 */
using System;

namespace MiveRa
{
    public enum EnumDataType
    {
        Int = 1,
        BigInt = 2,
        Bool = 3,
        String = 4,
        BigString = 5,
        Duration = 6,
        Date = 7,
        DateTime = 8,
        PickList = 10
    }

}
