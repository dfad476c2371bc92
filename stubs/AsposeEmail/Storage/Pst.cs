// Stand-in for Aspose.Email.Storage.Pst (PST): no served package writes PST, so PersonalStorage.Create writes a zip
// container at the given path instead: a directory entry per folder (its container class as the entry's comment), one
// .msg per AddMessage and the contact's vCard (.vcf) per AddMapiMessageItem under the folder's path, the store's display
// name as the archive's comment. Each item is flushed as it is added, so the file grows; Dispose ends the zip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public class MessageStore
    {
        readonly PersonalStorage storage;

        internal MessageStore(PersonalStorage storage)
        {
            this.storage = storage;
        }

        public string DisplayName => storage.Archive.Comment;

        public void ChangeDisplayName(string displayName) => storage.Archive.Comment = displayName;
    }

    public class FolderInfo
    {
        readonly PersonalStorage storage;
        readonly string name, path;
        readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        int items;

        internal FolderInfo(PersonalStorage storage, string name, string path)
        {
            this.storage = storage;
            this.name = name;
            this.path = path;
        }

        public FolderInfo AddSubFolder(string name) => AddSubFolder(name, "IPF.Note");

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            var folder = new FolderInfo(storage, name, path + name + "/");
            storage.Write(folder.path, containerClass, new byte[0]);
            subFolders.Add(folder);
            return folder;
        }

        public FolderInfo GetSubFolder(string name) => GetSubFolder(name, false);

        public FolderInfo GetSubFolder(string name, bool ignoreCase) =>
            subFolders.Find(f => string.Equals(f.name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public string AddMessage(MapiMessage message)
        {
            var msg = new MemoryStream();
            message.Message.WriteMsg(msg, true);
            return storage.Write(path + ++items + ".msg", null, msg.ToArray());
        }

        public string AddMapiMessageItem(MapiContact contact) =>
            storage.Write(path + ++items + ".vcf", null, Encoding.UTF8.GetBytes(contact.VCard));
    }

    public class PersonalStorage : IDisposable
    {
        readonly FileStream file;
        internal readonly ZipArchive Archive;

        PersonalStorage(string fileName)
        {
            file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            Archive = new ZipArchive(file, ZipArchiveMode.Create, true);
            RootFolder = new FolderInfo(this, "", "");
            Store = new MessageStore(this);
        }

        public FolderInfo RootFolder { get; }
        public MessageStore Store { get; }

        public static PersonalStorage Create(string fileName, FileFormatVersion version) => new PersonalStorage(fileName);

        internal string Write(string entryName, string comment, byte[] data)
        {
            var entry = Archive.CreateEntry(entryName);
            if (comment != null)
                entry.Comment = comment;
            using (var stream = entry.Open())
                stream.Write(data, 0, data.Length);
            file.Flush();
            return entryName;
        }

        public void Dispose()
        {
            Archive.Dispose();
            file.Dispose();
        }
    }
}
