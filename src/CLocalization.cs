/*
 * Selects the user-interface culture from a language setting in the local-machine registry. A
 * caller gets the single shared instance through getInstance, calls retrieveRegistry to read the
 * setting and map it to a culture name, and later reads the result through getCulture. setCulture
 * does the mapping into a CultureInfo and can also be called directly. Until one of these
 * succeeds, getCulture returns null.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;

namespace MouseUpdater
{
    class CLocalization
    {
        /// <summary>
        /// Created on the first getInstance call and reused on every later call.
        /// </summary>
        private static CLocalization instance = null;

        [DllImport( "kernel32.dll", SetLastError = false, EntryPoint = "GetSystemDefaultLangID" )]
        public static extern short GetSystemDefaultLangID();

        public static string RESOURCE_DEFAULT = "";
        public static string RESOURCE_CHINA = "zh-CN";

        public static string FONT_SIMHEI = "Simhei";

        private const string REGISTRY_ENGLISH = "English";
        private const string REGISTRY_CHINESE_S = "ChineseSimplified";

        private const string registryKey_32 = "SOFTWARE\\Ixtelin\\Mamba\\FirmwareUpdater";
        private const string registryKey_64 = "SOFTWARE\\Wow6432Node\\Ixtelin\\Mamba\\FirmwareUpdater";

        private const string registryName = "Language";

        /// <summary>
        /// Static, so it is shared by every instance; it changes only when a CultureInfo is built
        /// successfully in setCulture.
        /// </summary>
        private static CultureInfo m_Culture = null;
        private ResourceManager m_ResourceManager;

        private CLocalization()
        {
            m_ResourceManager = new ResourceManager("MouseUpdater.MouseUpdater", Assembly.GetExecutingAssembly());
        }

        public static CLocalization getInstance()
        {
            if (instance == null)
            {
                instance = new CLocalization();
            }
            return instance;
        }

        /// <summary>
        /// Reads the Language value and turns it into a culture. Any exception during the read,
        /// including one from a registry key that does not exist, is logged and treated as English.
        /// </summary>
        public void retrieveRegistry()
        {
            RegistryKey key;
            string language = null;
            
            try
            {
                key = Registry.LocalMachine.OpenSubKey(registryKey_32);

                string[] name = key.GetValueNames();
                // The second key is tried only when the first key exists but holds no values at
                // all. If the first key has any value, even one that is not Language, the second
                // key is never read.
                if(name.Length == 0)
                {
                    key.Close();
                    key = Registry.LocalMachine.OpenSubKey(registryKey_64);
                    name = key.GetValueNames();
                }

                // Names are compared exactly and case-sensitively. If no value is called Language,
                // language stays null and the default resource is chosen below.
                for( int i = 0; i < name.Length; i++ )
                {
                    if( name[ i ] == registryName )
                    {
                        language = (string)key.GetValue( name[ i ] );
                        break;
                    }
                }
                key.Close();
            }
            catch (Exception e)
            {
                CLogger.getInstance().writeLog("Retrieve registry error: " + e.ToString(), eLogLevel.LEVEL_ERROR);
                CLogger.getInstance().writeLog("Setting to default resource (English)", eLogLevel.LEVEL_EXCESSIVE);
                language = REGISTRY_ENGLISH;
            }

            // Only the exact text ChineseSimplified selects zh-CN. English, null and any other
            // value all fall through to the default resource. The bool that setCulture returns is
            // not checked here.
            if (REGISTRY_CHINESE_S.Equals(language))
            {
                setCulture(RESOURCE_CHINA);
            }
            else
            {
                setCulture(RESOURCE_DEFAULT);
            }
        }

        /// <summary>
        /// If the name is rejected, the exception is logged, false is returned and the previously
        /// stored culture stays in place.
        /// </summary>
        public bool setCulture( string userCulture )
        {
            try
            {
                m_Culture = new CultureInfo( userCulture );
            }
            catch ( Exception e )
            {
                CLogger.getInstance().writeLog("Localization exception: " + e.ToString(), eLogLevel.LEVEL_ERROR);
                return false;
            }

            return true;
        }

        public CultureInfo getCulture()
        {
            return m_Culture;
        }
    }
}
