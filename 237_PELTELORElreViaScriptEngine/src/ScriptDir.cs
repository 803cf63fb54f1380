/*
 * Collects every .py file found under two script folders into per-letter caches, keyed by the
 * upper-case first letter of the file name, with other names under Char.MinValue. One folder sits
 * under the component root and the other under common application data, and both feed the same
 * dictionary. The indexer rescans when more than a second has passed since the last scan, then
 * returns that letter's cache or a shared empty one. Scan builds a fresh dictionary and only then
 * replaces the old one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ScriptEngine
{
    #region class ScriptDir
    class ScriptDir
    {
        /// <summary>
        /// Rescan threshold for the indexer: lookups within one second of the last scan reuse the
        /// existing caches.
        /// </summary>
        static readonly TimeSpan MAX_INTERVAL = TimeSpan.FromMilliseconds( 1000 );
        /// <summary>
        /// Returned for letters with no scripts, so callers get Count 0 instead of null.
        /// </summary>
        static readonly ScriptCache EMPTY_CACHE = new ScriptCache();

        /// <summary>
        /// Stops Scan from re-entering itself while a scan is in progress.
        /// </summary>
        bool _scanning;
        DateTime _lastScan = DateTime.MinValue;
        /// <summary>
        /// Replaced as a whole on each scan; the constructor's Scan call fills it before any
        /// lookup.
        /// </summary>
        Dictionary<char, ScriptCache> _caches;
        readonly string _scriptDir1;
        readonly string _scriptDir2;

        public ScriptDir()
        {
            _scriptDir1 = Path.Combine( Core.Components.ComponentManager.Singleton.RootFolder, "ScriptDir" );
            string stCommonAppData = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
            _scriptDir2 = Path.Combine( stCommonAppData, APEnvironment.Engine.OEMCustomization.ProductPathComponent, "ScriptDir" );
            Scan();
        }

        public ScriptCache this[ char letter ]
        {
            get {
                DateTime now = DateTime.Now;
                // Example: last scan at 10:00:00.000 and a lookup at 10:00:01.200 gives 1.2 s > 1
                // s, so it rescans; a lookup at 10:00:00.900 does not.
                if( now - _lastScan > MAX_INTERVAL )
                    Scan();
                ScriptCache cache;
                if( _caches.TryGetValue( letter, out cache ) )
                    return cache;
                else
                    return EMPTY_CACHE;
            }
        }

        void Scan()
        {
            if( _scanning ) return;
            _scanning = true;
            // Stamped at the start, so the interval counts from when the scan began.
            _lastScan = DateTime.Now;
            var newCaches = new Dictionary<char, ScriptCache>();
            CollectScripts( _scriptDir1, newCaches );
            CollectScripts( _scriptDir2, newCaches );
            // Swapped in only after both folders are collected, so lookups never see a half-built
            // dictionary.
            _caches = newCaches;
            _scanning = false;
        }
        void CollectScripts( string stDir, Dictionary<char, ScriptCache> dict )
        {
            // Any failure while reading a folder is swallowed; files added before the failure stay
            // in the dictionary.
            try {
                DirectoryInfo dir = new DirectoryInfo( stDir );
                if( dir.Exists ) {
                    FileInfo[] files = dir.GetFiles( "*.py", SearchOption.AllDirectories );
                    foreach( FileInfo info in files ) {
                        char c = info.Name[0];
                        // Char.IsLetter also accepts non-Latin letters: 'é' becomes 'É', which
                        // fails the A–Z test and goes to the rest bucket.
                        if( Char.IsLetter( c ) ) {
                            if( Char.IsLower( c ) ) c = Char.ToUpper( c );
                            if( c >= 'A' && c <= 'Z' ) {
                                ScriptCache list;
                                if( !dict.TryGetValue( c, out list ) ) {
                                    list = new ScriptCache();
                                    dict.Add( c, list );
                                }
                                list.Add( info );
                                // Skips the rest bucket below for files already filed under a
                                // letter.
                                continue;
                            }
                        }
                        ScriptCache cacheRest;
                        // Char.MinValue is the key for names starting with a digit, an underscore
                        // or a non-Latin letter.
                        if( !dict.TryGetValue( Char.MinValue, out cacheRest ) ) {
                            cacheRest = new ScriptCache();
                            dict.Add( Char.MinValue, cacheRest );
                        }
                        cacheRest.Add( info );
                    }
                }
            } catch { }
        }
        #region class ScriptCache
        /// <summary>
        /// Keeps two parallel lists, so entry i of Names belongs to GetPath(i).
        /// </summary>
        public class ScriptCache
        {
            public int Count
            {
                get { return _names.Count; }
            }

            public string[] Names
            {
                // Returns a copy, so callers cannot change the cache through it.
                get { return _names.ToArray(); }
            }

            public string GetPath( int nIndex )
            {
                // nIndex must lie in 0..Count-1.
                return _paths[ nIndex ];
            }

            public void Add( FileInfo info )
            {
                string name = info.Name;
                // Makes display names unique: a second a.py from another subfolder becomes
                // "a.py*", a third "a.py**", while each keeps its own full path.
                while( _names.Contains( name ) )
                    name += '*';
                _names.Add( name );
                _paths.Add( info.FullName);
            }

            List<string> _names = new List<string>();
            List<string> _paths = new List<string>();
        }
        #endregion
    }
    #endregion class ScriptDir
}
