/*
 * Database kinds the data layer distinguishes: MSSQL and MSACCESS.
 */
namespace MiveRa.DAL
{
    public enum DatabaseType
    {
        MSSQL,
        MSACCESS,
    }
}
