// Stand-in for the host parameter framework: parameter files and the encoders that turn them into bytes.
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Files {

    /// <summary>
    /// What the host loads to turn a file into bytes and to write bytes back into it.
    /// </summary>
    public abstract class FileEncoder {

        public Kernel kernel;

        public abstract byte[] EncodeContent(IFileContent fileToEncode);
        public abstract bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData);
        public abstract void WriteInFile(IFileContent fileToEncode, byte[] fileData);
    }

    public interface IFileContent {
        string GetName();
        IList<FileContentElement> GetContent();
    }

    /// <summary>
    /// A named list of elements, as the host hands a file in.
    /// </summary>
    public class FileContent : IFileContent {

        private readonly string name;
        private readonly IList<FileContentElement> content;

        public FileContent(string name, IList<FileContentElement> content) {
            this.name = name;
            this.content = content;
        }

        public string GetName() {
            return name;
        }

        public IList<FileContentElement> GetContent() {
            return content;
        }
    }

    public class FileContentElement {

        private readonly IAttribute attribute;

        public FileContentElement(IAttribute attribute) {
            this.attribute = attribute;
        }

        public IAttribute GetAttribute() {
            return attribute;
        }
    }
}
