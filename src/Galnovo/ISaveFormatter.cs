using System.IO;

namespace Galnovo
{
    /// <summary>
    /// Writes and reads save data on Stream.
    /// </summary>
    public interface ISaveFormatter
    {
        Stream Stream { get; set; }
        T Deserialize<T>();
        void Serialize(object graph);
    }
}
