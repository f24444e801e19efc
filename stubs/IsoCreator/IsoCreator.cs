// Stand-in for the outside ISO writer IsoCreator.IsoCreator and the events of VELSAVEX.CDCat.Export it raises:
// only the members this program calls. It hands the work on to the package DiscUtils.Iso9660.
using System;
using System.IO;
using System.Text.RegularExpressions;
using DiscUtils.Iso9660;

namespace VELSAVEX.CDCat.Export
{
    public class ProgressEventArgs : EventArgs
    {
        public int Current { get; set; }
        public int Maximum { get; set; }
    }

    public class FinishEventArgs : EventArgs
    {
    }

    public delegate void ProgressDelegate(object sender, ProgressEventArgs e);
    public delegate void FinishDelegate(object sender, FinishEventArgs e);
}

namespace IsoCreator
{
    public class IsoCreator
    {
        public event VELSAVEX.CDCat.Export.ProgressDelegate Progress;
        public event VELSAVEX.CDCat.Export.FinishDelegate Finish;

        // Writes the folder, with its subfolders, to an ISO 9660 image with Joliet names. The volume label is
        // the last part of strVolumeName in the characters ISO 9660 allows. Progress is in percent of the image.
        public void Folder2Iso(string strFolder, string strIsoFilename, string strVolumeName)
        {
            string strSource = strFolder.TrimEnd('\\', '/');
            string[] astrParts = strVolumeName.TrimEnd('\\', '/').Split('\\', '/');
            string strLabel = Regex.Replace(astrParts[astrParts.Length - 1].ToUpperInvariant(), "[^A-Z0-9_]", "_");
            CDBuilder builder = new CDBuilder();
            builder.UseJoliet = true;
            builder.VolumeIdentifier = strLabel.Length > 32 ? strLabel.Substring(0, 32) : strLabel;

            foreach (string strDirectory in Directory.GetDirectories(strSource, "*", SearchOption.AllDirectories))
                builder.AddDirectory(IsoName(strSource, strDirectory));
            foreach (string strFile in Directory.GetFiles(strSource, "*", SearchOption.AllDirectories))
                builder.AddFile(IsoName(strSource, strFile), strFile);

            using (Stream image = builder.Build())
            using (FileStream output = File.Create(strIsoFilename))
            {
                byte[] buffer = new byte[1024 * 1024];
                int iRead;
                while ((iRead = image.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, iRead);
                    if (Progress != null)
                        Progress(this, new VELSAVEX.CDCat.Export.ProgressEventArgs { Current = (int)(output.Length * 100 / Math.Max(image.Length, 1)), Maximum = 100 });
                }
            }
            if (Finish != null)
                Finish(this, new VELSAVEX.CDCat.Export.FinishEventArgs());
        }

        // The path below the folder, with the separator of ISO images
        private static string IsoName(string strSource, string strPath)
        {
            return strPath.Substring(strSource.Length).TrimStart('\\', '/').Replace('/', '\\');
        }
    }
}
