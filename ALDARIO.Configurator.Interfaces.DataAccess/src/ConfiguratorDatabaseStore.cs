// Written for this build (the family's own missing code, from part 139's callers): where the configurator database
// initialiser keeps the database. The database file is a setting of this machine: the environment variable
// ALDARIO_CONFIGURATOR_DATABASE, else Configurator/ConfiguratorDatabase.xml beside the program.
using System;
using System.IO;
using ALDARIO.Configurator.Interfaces.DataModels;

namespace ALDARIO.Configurator.Interfaces.DataAccess
{
    /// <summary>Reads the configurator database once, on the first access, and keeps it.</summary>
    public static class ConfiguratorDatabaseStore
    {
        public const string DatabasePathVariable = "ALDARIO_CONFIGURATOR_DATABASE";

        static readonly object s_lock = new object();
        static ConfiguratorDatabase s_database;

        public static ConfiguratorDatabase Database
        {
            get
            {
                lock (s_lock)
                {
                    return s_database ?? (s_database = ConfiguratorDatabase.Load(DatabasePath));
                }
            }
        }

        /// <summary>The database file of this machine.</summary>
        public static string DatabasePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DatabasePathVariable);
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurator", "ConfiguratorDatabase.xml")
                    : path;
            }
        }

        /// <summary>Forgets the database read, so that the next access reads the file again.</summary>
        public static void Reload()
        {
            lock (s_lock)
            {
                s_database = null;
            }
        }
    }
}
