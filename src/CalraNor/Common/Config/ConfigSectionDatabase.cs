using System.Configuration;

namespace CalraNor.Common.Config
{
    /// <summary>
    /// The "Database" section of the settings: &lt;Database&gt;&lt;Mysql Provider="..."
    /// ConnectionStrSorter="..."/&gt;&lt;/Database&gt;.
    /// </summary>
    public class ConfigSectionDatabase : ConfigurationSection
    {
        [ConfigurationProperty("Mysql", IsRequired = true)]
        public ConfigElementDatabase Mysql
        {
            get { return (ConfigElementDatabase)this["Mysql"]; }
        }
    }

    public class ConfigElementDatabase : ConfigurationElement
    {
        /// <summary>
        /// Invariant name of the ADO.NET provider registered under DbProviderFactories.
        /// </summary>
        [ConfigurationProperty("Provider", IsRequired = true)]
        public string Provider
        {
            get { return (string)this["Provider"]; }
        }

        /// <summary>
        /// Uid and Pwd are DES-encrypted in hex, see Encryption.
        /// </summary>
        [ConfigurationProperty("ConnectionStrSorter", IsRequired = true)]
        public string ConnectionStrSorter
        {
            get { return (string)this["ConnectionStrSorter"]; }
        }
    }
}
