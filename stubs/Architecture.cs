// Stand-in for the host parameter framework: its kernel, element registry and parameter model bricks.
using System.Collections.Generic;

namespace ParametersManager.Architecture {

    /// <summary>
    /// A parameter model: elements stored under their paths.
    /// </summary>
    public class ParametersManagerBrick : Dictionary<string, object> {

        public object GetElement(string path) {
            return this[path];
        }
    }

    /// <summary>
    /// The kernel's registry: elements registered under their names.
    /// </summary>
    public class ElementsProvider : Dictionary<string, object> {

        public T GetElement<T>(string name) {
            return (T)this[name];
        }
    }

    /// <summary>
    /// The kernel that the host hands to each encoder it loads.
    /// </summary>
    public class Kernel {

        public ElementsProvider ElementsProvider { get; } = new ElementsProvider();
    }
}
