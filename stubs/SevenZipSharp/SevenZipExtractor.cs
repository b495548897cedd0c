/*
 * Stand-in for SevenZipSharp, which is not served here: only the members Process7z calls.
 * SevenZipSharp wraps the native 7-Zip library (7z.dll); this stand-in hands the real
 * extraction to SharpCompress, which reads 7z (and zip, tar, rar) archives in managed code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace SevenZip
{
    public abstract class SevenZipBase
    {
        /// <summary>
        /// Path of the native 7-Zip library; kept only, since SharpCompress needs none.
        /// </summary>
        public static string LibraryPath { get; private set; }

        public static void SetLibraryPath(string libraryPath)
        {
            LibraryPath = libraryPath;
        }
    }

    /// <summary>
    /// One entry of an archive, found by its index.
    /// </summary>
    public struct ArchiveFileInfo
    {
        public int Index { get; set; }
    }

    public sealed class SevenZipExtractor : SevenZipBase, IDisposable
    {
        private readonly IArchive m_archive;
        private readonly List<IArchiveEntry> m_lstEntries;

        public SevenZipExtractor(string archiveFullName)
        {
            m_archive = ArchiveFactory.OpenArchive(archiveFullName, null);
            m_lstEntries = new List<IArchiveEntry>(m_archive.Entries);
            List<ArchiveFileInfo> lstData = new List<ArchiveFileInfo>();
            for (int i = 0; i < m_lstEntries.Count; i++)
            {
                lstData.Add(new ArchiveFileInfo { Index = i });
            }
            ArchiveFileData = new ReadOnlyCollection<ArchiveFileInfo>(lstData);
        }

        public ReadOnlyCollection<ArchiveFileInfo> ArchiveFileData { get; private set; }

        /// <summary>
        /// Extracts the entries with these indexes into the folder, keeping their paths and
        /// overwriting files that are there.
        /// </summary>
        public void ExtractFiles(string directory, params int[] indexes)
        {
            foreach (int index in indexes)
            {
                IArchiveEntry entry = m_lstEntries[index];
                if (entry.IsDirectory)
                {
                    Directory.CreateDirectory(Path.Combine(directory, entry.Key));
                }
                else
                {
                    entry.WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                }
            }
        }

        public void Dispose()
        {
            m_archive.Dispose();
        }
    }
}
