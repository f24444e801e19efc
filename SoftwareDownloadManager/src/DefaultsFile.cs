using System;
using IXVEVO.Libraries.Ini;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// Inherits IniFile
    /// \brief This class exposes the operations to interaogate the defaults file
    /// </summary>
    public class DefaultsFile : IniFile
    {
        #region Constants

        /// <summary>
        /// The [Setup] section header
        /// </summary>
        private const string constSection_Setup = "Setup";

        /// <summary>
        /// "Format" the key name
        /// </summary>
        private const string constKey_Format = "Format";

        /// <summary>
        /// "Name" the key name
        /// </summary>
        private const string constKey_Name = "Name";

        /// <summary>
        /// "Author" the key name
        /// </summary>
        private const string constKey_Author = "Author";

        /// <summary>
        /// "OsBitness" the key name
        /// </summary>
        private const string constKey_OsBitness = "OsBitness";

        /// <summary>
        /// "InputDirectory" the key name
        /// </summary>
        private const string constKey_InputDirectory = "InputDirectory";

        /// <summary>
        /// "OutputDirectory" the key name
        /// </summary>
        private const string constKey_OutputDirectory = "OutputDirectory";

        #endregion

        #region Keys

        /// <summary>
        /// The [Setup] "Format" key (get/set)
        /// </summary>
        public string Format
        {
            get
            {
                string retVal = "";
                // An empty or null Filename means no file is open. The getter then returns ""
                // without calling IniReadValue, so callers cannot tell a closed file from an empty
                // key.
                if (!String.IsNullOrEmpty(Filename))
                {
                    retVal = IniReadValue(constSection_Setup, constKey_Format);
                }
                return retVal;
            }
            // Unlike the getter, the setter does not check Filename and passes the value straight
            // to IniWriteValue under [Setup].
            set
            {
                IniWriteValue(constSection_Setup, constKey_Format, value);
            }
        }
        /// <summary>
        /// The [Setup] "Name" key (get/set). It reads as "" when no file is open.
        /// </summary>
        public string Name
        {
            get
            {
                string retVal = "";
                if (!String.IsNullOrEmpty(Filename))
                {
                    retVal = IniReadValue(constSection_Setup, constKey_Name);
                }
                return retVal;
            }
            set
            {
                IniWriteValue(constSection_Setup, constKey_Name, value);
            }
        }
        /// <summary>
        /// The [Setup] "Author" key (get/set). It reads as "" when no file is open.
        /// </summary>
        public string Author
        {
            get
            {
                string retVal = "";
                if (!String.IsNullOrEmpty(Filename))
                {
                    retVal = IniReadValue(constSection_Setup, constKey_Author);
                }
                return retVal;
            }
            set
            {
                IniWriteValue(constSection_Setup, constKey_Author, value);
            }
        }
        /// <summary>
        /// The [Setup] "OsBitness" key (get/set). It is meant to hold one of the OsBitnessValue
        /// constants, but neither the getter nor the setter checks this, so any string round-trips
        /// unchanged.
        /// </summary>
        public string OsBitness
        {
            get
            {
                string retVal = "";
                if (!String.IsNullOrEmpty(Filename))
                {
                    retVal = IniReadValue(constSection_Setup, constKey_OsBitness);
                }
                return retVal;
            }
            set
            {
                IniWriteValue(constSection_Setup, constKey_OsBitness, value);
            }
        }
        /// <summary>
        /// The [Setup] "InputDirectory" key (get/set). It has no fallback, so it reads as "" both
        /// when no file is open and when the key is unset.
        /// </summary>
        public string InputDirectory
        {
            get
            {
                string retVal = "";
                if (!String.IsNullOrEmpty(Filename))
                {
                    retVal = IniReadValue(constSection_Setup, constKey_InputDirectory);
                }
                return retVal;
            }
            set
            {
                IniWriteValue(constSection_Setup, constKey_InputDirectory, value);
            }
        }
        /// <summary>
        /// The [Setup] "OutputDirectory" key (get/set). It is the only key here with a fallback
        /// value.
        /// </summary>
        public string OutputDirectory
        {
            get
            {
                string retVal = "";
                // The documents folder fallback applies only when a file is open. With no Filename
                // this getter returns "" like the other keys, not the documents folder.
                if (!String.IsNullOrEmpty(Filename))
                {
                    retVal = IniReadValue(constSection_Setup, constKey_OutputDirectory);
                    // A missing or empty OutputDirectory key reads as the user's documents folder,
                    // but that path is only returned and never written back, so the file still
                    // holds no value until the setter is called.
                    if (String.IsNullOrEmpty(retVal))
                    {
                        // Default to user's documents folder
                        retVal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
                return retVal;
            }
            set
            {
                IniWriteValue(constSection_Setup, constKey_OutputDirectory, value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Provides a means to IniFile.Open the defaults files without explicity using IniFile.Open
        /// </summary>
        public DefaultsFile()
            : base()
        {

        }

        /// <summary>
        /// Provides a means to IniFile.Open the defaults files without explicity using IniFile.Open
        /// </summary>
        /// <param name="strFilename">The file name</param>
        public DefaultsFile(string strFilename)
            : base(strFilename)
        {

        }
        #endregion
        /// <summary>
        /// Defines the set of values allowed for DefaultsFile.OsBitness
        /// </summary>
        public class OsBitnessValue
        {
            /// <summary>
            /// The "none" value selects no operating system. Code comparing against these constants
            /// should use them rather than literals, since the stored text is exactly the
            /// constant's string.
            /// </summary>
            public const string none = "none";
            /// <summary>
            /// Windows 7 32-bit
            /// </summary>
            public const string w732 = "w732";

            /// <summary>
            /// Windows 7 64-bit
            /// </summary>
            public const string w764 = "w764";

            /// <summary>
            /// Windows 8 32-bit
            /// </summary>
            public const string w832 = "w832";

            /// <summary>
            /// Windows 8 64-bit
            /// </summary>
            public const string w864 = "w864";

            /// <summary>
            /// Windows 8.1 32-bit
            /// </summary>
            public const string w8132 = "w8132";

            /// <summary>
            /// Windows 8.1 64-bit
            /// </summary>
            public const string w8164 = "w8164";

            /// <summary>
            /// Windows 10 32-bit
            /// </summary>
            public const string wt32 = "wt32";

            /// <summary>
            /// Windows 10 64-bit
            /// </summary>
            public const string wt64 = "wt64";
        }
    }
}
