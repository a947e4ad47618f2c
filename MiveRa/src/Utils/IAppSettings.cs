using MiveRa.DAL;

namespace MiveRa.Utils
{
	/// <summary>
	/// Application configuration settings.
	/// </summary>
	public interface IAppSettings
	{
        /// <summary>
        /// Must be called before the properties are read.
        /// </summary>
        void Load();
        DBParam DatabaseParam { get; }
        string User { get; }
        string Company { get; }
	}
}
