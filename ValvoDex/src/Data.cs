/*
 * Resolves which IValvoDexData implementation to use and builds a new instance of it on every
 * call. The constructor of that type is looked up once and kept in the ASP.NET cache under
 * "IValvoDexData"; later calls only invoke it. Both overloads share that entry.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Reflection;
using System.Web;
using System.Web.Caching;
using ValvoDex.DataModules;

namespace ValvoDex
{
	public class Data
	{
		public Data()
		{
		}

		public static IValvoDexData Methods()
		{
			Cache cache = HttpContext.Current.Cache;

			// Unless both ValvoDexDataClass and ValvoDexDataDll are set, the SqlClient class in
			// this assembly is used.
			if (cache["IValvoDexData"] == null)
				if (ConfigurationSettings.AppSettings["ValvoDexDataClass"] == null || ConfigurationSettings.AppSettings["ValvoDexDataDll"] == null)
					cache.Insert("IValvoDexData",typeof(Data).Module.Assembly.GetType("ValvoDex.DataModules.SqlClient").GetConstructor(new Type[] {}));
				else
				{
					// With root "C:\site\" and dll "Data.dll" this loads "C:\site\bin\Data.dll",
					// so the root setting has to end with a separator.
					string DataDll = ConfigurationSettings.AppSettings["ValvoDexApplicationDiskRoot"] + "bin\\" + ConfigurationSettings.AppSettings["ValvoDexDataDll"];
					string DataClass = ConfigurationSettings.AppSettings["ValvoDexDataClass"];
					cache.Insert("IValvoDexData",System.Reflection.Assembly.LoadFrom(DataDll).GetType(DataClass).GetConstructor(new Type[] {}));
				}
			return (IValvoDexData)((ConstructorInfo)cache["IValvoDexData"]).Invoke(null);
		}

		/// <summary>
		/// Takes the context explicitly for threads where HttpContext.Current isn't set, such as
		/// the mail worker.
		/// </summary>
		public static IValvoDexData Methods(HttpContext context)
		{
			Cache cache = context.Cache;

			if (cache["IValvoDexData"] == null)
				if (ConfigurationSettings.AppSettings["ValvoDexDataClass"] == null || ConfigurationSettings.AppSettings["ValvoDexDataDll"] == null)
					cache.Insert("IValvoDexData",typeof(Data).Module.Assembly.GetType("ValvoDex.DataModules.SqlClient").GetConstructor(new Type[] {}));
				else
				{
					string DataDll = ConfigurationSettings.AppSettings["ValvoDexApplicationDiskRoot"] + "bin\\" + ConfigurationSettings.AppSettings["ValvoDexDataDll"];
					string DataClass = ConfigurationSettings.AppSettings["ValvoDexDataClass"];
					cache.Insert("IValvoDexData",System.Reflection.Assembly.LoadFrom(DataDll).GetType(DataClass).GetConstructor(new Type[] {}));
				}
			return (IValvoDexData)((ConstructorInfo)cache["IValvoDexData"]).Invoke(null);

		}

	}
}
