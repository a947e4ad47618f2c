/*
 * Reads web.config appSettings into database parameters, registration fields and the global date
 * and time formats. Load hands its DBParam to DataAccessFactory. It then sets the GlobalVars
 * special ids according to the database type.
 */
using System;
using System.Web.Configuration;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.Utils;
namespace NorroVik
{
	public class WebAppSettings : IAppSettings
	{
		private string _strRegCode;
		private string _strUser;
		private string _strCompany;
		private DBParam _dbParam = new DBParam();

		public WebAppSettings()
		{
		}

		public void Load()
		{
			string strValue = WebConfigurationManager.AppSettings["database_type"];
			// A blank database_type stops loading with an exception.
			if (strValue.Trim().Length == 0)
				throw new Exception("database_type is not found");
			strValue = strValue.Trim();
			// Any value other than the MSSQL name, compared case-insensitively, selects Access.
			_dbParam.DatabaseType = strValue.Equals(DBParam.STR_MSSQL, StringComparison.CurrentCultureIgnoreCase) ? DatabaseType.MSSQL : DatabaseType.MSACCESS;
			_dbParam.ConnectionString = WebConfigurationManager.AppSettings["database_cnn_string"];
			DataAccessFactory.DBParam = _dbParam;

			_strRegCode = WebConfigurationManager.AppSettings["RegCode"];
			_strUser = WebConfigurationManager.AppSettings["UserName"];
			_strCompany = WebConfigurationManager.AppSettings["Company"];

			Date.Format = WebConfigurationManager.AppSettings["date_format"];
			strValue = WebConfigurationManager.AppSettings["time_format"];
			// Only the exact value 24 gives 24-hour time. Any other value gives 12-hour time.
			Time.Format = strValue.Equals("24") ? Time.EnumTimeFormat.HOUR_24 : Time.EnumTimeFormat.HOUR_12;

			// The special ids are 0 for SQL Server and 1 for Access.
			if (_dbParam.DatabaseType == DatabaseType.MSSQL)
			{
				GlobalVars.AllProjectId = 0;
				GlobalVars.AllVersionId = 0;
				GlobalVars.UnknownCatId = 0;
				GlobalVars.UnknownUserId = 0;
				return;
			}
			GlobalVars.AllProjectId = 1;
			GlobalVars.AllVersionId = 1;
			GlobalVars.UnknownCatId = 1;
			GlobalVars.UnknownUserId = 1;
		}

		public string ConnectString { get { return _dbParam.ConnectionString; } }
		public DBParam DatabaseParam { get { return _dbParam; } }
		public string User { get { return _strUser; } }
		public string Company { get { return _strCompany; } }
	}
}
