/*
 * Builds typed class-file records from an XML element that carries path, state and type attributes
 * plus child item elements. Create parses the type and constructs the matching subclass. The base
 * constructor fills Path, State and FileType and indexes the items by id, and each subclass
 * supplies Accept. A missing attribute makes .Value throw NullReferenceException, and Enum.Parse
 * throws ArgumentException for an unknown name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using TRACEBoard.Logger;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// One child entry: its id, state and file path.
    /// </summary>
    public class ClassFileDataItem
    {
        public string Id { get; set; }

        public ClassFileState State { get; set; }

        public string Path { get; set; }
    }

    public abstract class ClassFileData
    {
        /// <summary>
        /// Keyed by item id; a later item with the same id replaces the earlier one.
        /// </summary>
        private Dictionary<string, ClassFileDataItem> _items = new Dictionary<string, ClassFileDataItem>();

        protected ClassroomAccessBase _classroomInstance;

        public ClassFileType FileType { get; set; }

        public ClassFileState State { get; set; }

        public string Path { get; set; }

        public ClassFileData(ClassroomAccessBase classroomInstance, XElement element, string workDir)
        {
            _classroomInstance = classroomInstance;
            this.Path = element.Attribute("path").Value;
            State = (ClassFileState)Enum.Parse(typeof(ClassFileState), element.Attribute("state").Value);
            FileType = (ClassFileType)Enum.Parse(typeof(ClassFileType), element.Attribute("type").Value);

            var fileType = element.Attribute("type").Value;
            // A path that is not on disk falls back to the type name. For example, type "Students"
            // becomes workDir\classdata\students.json.
            if (!File.Exists(this.Path))
            {
                this.Path = System.IO.Path.Combine(workDir, "classdata", fileType.ToLower() + ".json");
            }

            Logger.Instance.Debug("ClassFileData: Path={0}, State={1}, FileType={2}", Path, State, FileType);

            var itemElements = element.Elements("item");
            if (itemElements != null)
            {
                string path;
                string state;
                foreach (var itemElement in itemElements)
                {
                    path = itemElement.Attribute("path").Value.Trim();
                    state = itemElement.Attribute("state").Value.Trim();
                    // A blank path, after trimming, defaults to a jpg named by id and forces the
                    // state to Completed. For example, id "s01" becomes
                    // workDir\classdata\students\s01.jpg.
                    if (string.IsNullOrEmpty(path))
                    {
                        path = System.IO.Path.Combine(workDir, "classdata", "students", itemElement.Attribute("id").Value + ".jpg");
                        state = "Completed";
                    }
                    AddItem(itemElement.Attribute("id").Value, (ClassFileState)Enum.Parse(typeof(ClassFileState), state), path);
                }
            }
        }

        public static ClassFileData Create(ClassroomAccessBase classroomInstance, XElement element, string workDir)
        {
            // The type is parsed here to choose the subclass and parsed again in the constructor.
            // An enum value with no case below throws InvalidOperationException.
            var fileType = (ClassFileType)Enum.Parse(typeof(ClassFileType), element.Attribute("type").Value);
            switch (fileType)
            {
                case ClassFileType.Students:
                    return new StudentsClassFileData(classroomInstance, element, workDir);
                case ClassFileType.Group:
                    return new GroupClassFileData(classroomInstance, element, workDir);
                case ClassFileType.PreHomeworkContent:
                    return new PreHomeworkContentClassFileData(classroomInstance, element, workDir);
                case ClassFileType.PreGuidanceResult:
                    return new PreGuidanceResultClassFileData(classroomInstance, element, workDir);
                case ClassFileType.PreHomeworkResult:
                    return new PreHomeworkResultClassFileData(classroomInstance, element, workDir);
                default:
                    throw new InvalidOperationException(string.Format("not support the filetype:{0}", fileType));
            }
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        protected ClassFileDataItem GetItem(string id)
        {
            if (_items.ContainsKey(id))
            {
                return _items[id];
            }

            return null;
        }

        /// <summary>
        /// Uses the indexer, so an existing id is overwritten rather than rejected.
        /// </summary>
        protected void AddItem(string id, ClassFileState state, string path)
        {
            var item = new ClassFileDataItem() { Id = id, State = state, Path = path };
            _items[id] = item;
        }

        public abstract void Accept();
    }
}
