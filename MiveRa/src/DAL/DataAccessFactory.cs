using System;

namespace MiveRa.DAL
{
	/// <summary>
	/// the DataAccessFactory is responsible for creating IDataAccess instances
	/// </summary>
	public class DataAccessFactory
	{
		/// <summary>
		/// These parameters are shared by every caller of the parameterless factory methods.
		/// </summary>
		private static DBParam _dbParam;

		/// <summary>
		/// create a DataAccess instance based on the system configuration
		/// </summary>
		/// <returns></returns>
		public static IDataAccess CreateDataAccess()
		{
			// Uses the stored parameters; the result depends on DBParam having been set or created
			// first.
			return CreateDataAccess(_dbParam);
		}

		/// <summary>
		/// create a DataAccess instance based on the system configuration
		/// </summary>
		/// <returns></returns>
		public static IDataAccess CreateDataAccess(DBParam dbparam)
		{
			// Each returned instance is already connected; a connection failure comes from Connect
			// before any wrapper is built.
			DatabaseType dbType = dbparam.DatabaseType;

			if (dbType == DatabaseType.MSSQL)
			{
				IDatabase dbAccess = new SqlDatabase();
				dbAccess.Connect(dbparam.ConnectionString);		//connec to the current opened database

				return new SqlDataAccess(dbAccess);
			}
			else if (dbType == DatabaseType.MSACCESS)
			{
				IDatabase dbAccess = new OleDatabase();
				dbAccess.Connect(dbparam.ConnectionString);

				return new OleDbDataAccess(dbAccess);
			}

			// Any database type other than SQL Server or Access is treated as a configuration
			// error.
			throw new Exception("configuration error, unknown database type, " + dbparam.DatabaseType);
		}

		/// <summary>
		/// create the IDatabase instance based on the current configuration
		/// </summary>
		/// <returns></returns>
		public static IDatabase CreateDatabase()
		{
			return CreateDatabase(_dbParam);
		}

		/// <summary>
		/// create the IDatabase instance
		/// </summary>
		/// <returns></returns>
		public static IDatabase CreateDatabase(DBParam dbparam)
		{
			// Same type switch as CreateDataAccess, but returns the connected database without a
			// data access wrapper.
			if (dbparam.DatabaseType == DatabaseType.MSSQL)
			{
				IDatabase dbAccess = new SqlDatabase();
				dbAccess.Connect(dbparam.ConnectionString);

				return dbAccess;
			}
			else if (dbparam.DatabaseType == DatabaseType.MSACCESS)
			{
				IDatabase dbAccess = new OleDatabase();
				dbAccess.Connect(dbparam.ConnectionString);
				return dbAccess;
			}

			throw new Exception("configuration error, unknown database type, " + dbparam.DatabaseType);
		}

		/// <summary>
		/// set or get the database parameters.
		/// </summary>
		public static DBParam DBParam
		{
			set {_dbParam = value;}
			// The getter creates default parameters on first read, so it never returns null.
			get {if (_dbParam==null) _dbParam = new DBParam(); return _dbParam;}
		}
	}
}
