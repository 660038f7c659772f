using System;
using System.Collections.Generic;

namespace ALTENOR.Data
{
    /// <summary>A file or directory stored with a job; its contents load on demand and can be dropped again.</summary>
    [Serializable]
    public class FileNode
    {
        private byte[] contents;
        private List<FileNode> children = new List<FileNode>();

        /// <summary>
        /// Drops the loaded contents of this node and of everything below it, so that saving a
        /// job does not copy file bytes back and forth; the server keeps the stored contents.
        /// </summary>
        public void UnloadContents()
        {
            this.contents = null;
            foreach (FileNode child in this.children)
            {
                child.UnloadContents();
            }
        }
    }
}
