using System;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.Libraries.Ini
    {
    /// <summary>
    /// Reads and writes an INI file ([Section] headers, Key=Value lines, ';' comments). Section and
    /// key names are matched without regard to case; every call reads or writes the file itself.
    /// </summary>
    public class IniFile
        {
        // The name of the INI file
        public string Filename
            {
            get { return m_strFilename; }
            }

        private string m_strFilename = "";

        // Constructor - no file yet
        public IniFile()
            {
            }

        // Constructor - the INI file to use
        public IniFile(string strFilename)
            {
            m_strFilename = strFilename;
            }

        // Returns the value of the key in the section, or "" when the file, section or key is missing
        public string IniReadValue(string strSection, string strKey)
            {
            foreach (string strLine in IniReadSection(strSection))
                {
                int iEquals = strLine.IndexOf('=');
                if (iEquals > 0 && string.Equals(strLine.Substring(0, iEquals).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                    {
                    string strValue = strLine.Substring(iEquals + 1).Trim();
                    // A value wholly in quotes is given without them
                    if (strValue.Length > 1 && strValue[0] == '"' && strValue[strValue.Length - 1] == '"')
                        strValue = strValue.Substring(1, strValue.Length - 2);
                    return strValue;
                    }
                }
            return "";
            }

        // Returns the lines of the section as they stand (key=value, comments included), or none
        public string[] IniReadSection(string strSection)
            {
            List<string> listLines = new List<string>();
            string[] astrLines = ReadLines();
            int iStart = FindSection(astrLines, strSection);
            for (int i = iStart + 1; iStart >= 0 && i < astrLines.Length && !IsSectionHeader(astrLines[i]); i++)
                {
                if (astrLines[i].Trim().Length > 0)
                    listLines.Add(astrLines[i].Trim());
                }
            return listLines.ToArray();
            }

        // Writes the key's value into the section, adding the file, section or key where missing
        public void IniWriteValue(string strSection, string strKey, string strValue)
            {
            List<string> listLines = new List<string>(ReadLines());
            string strNewLine = strKey + "=" + strValue;
            int iStart = FindSection(listLines.ToArray(), strSection);
            if (iStart < 0)
                {
                listLines.Add("[" + strSection + "]");
                listLines.Add(strNewLine);
                }
            else
                {
                int iInsert = iStart + 1;
                for (int i = iStart + 1; i < listLines.Count && !IsSectionHeader(listLines[i]); i++)
                    {
                    int iEquals = listLines[i].IndexOf('=');
                    if (iEquals > 0 && string.Equals(listLines[i].Substring(0, iEquals).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                        {
                        listLines[i] = strNewLine;
                        strNewLine = null;
                        break;
                        }
                    if (listLines[i].Trim().Length > 0)
                        iInsert = i + 1;
                    }
                if (strNewLine != null)
                    listLines.Insert(iInsert, strNewLine);
                }
            File.WriteAllLines(m_strFilename, listLines.ToArray());
            }

        private string[] ReadLines()
            {
            if (string.IsNullOrEmpty(m_strFilename) || !File.Exists(m_strFilename))
                return new string[0];
            return File.ReadAllLines(m_strFilename);
            }

        private static bool IsSectionHeader(string strLine)
            {
            return strLine.TrimStart().StartsWith("[");
            }

        // Index of the [strSection] header line, or -1
        private static int FindSection(string[] astrLines, string strSection)
            {
            for (int i = 0; i < astrLines.Length; i++)
                {
                string strLine = astrLines[i].Trim();
                if (strLine.StartsWith("[") && strLine.EndsWith("]") &&
                    string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), strSection, StringComparison.OrdinalIgnoreCase))
                    return i;
                }
            return -1;
            }
        }
    }
