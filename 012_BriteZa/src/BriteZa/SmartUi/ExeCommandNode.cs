using System;
using BriteZa.SmartUi.Properties;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Node for a program the user added; its tooltip shows the program's path.
    /// </summary>
    class ExeCommandNode : CommandAttributeNode
    {
        public ExeCommandNode()
            : base(NodeState.Executable)
        {
        }

        public String Path { get; set; }
        public String Args { get; set; }

        public override string Hint
        {
            get { return Path; }
        }

        /// <summary>
        /// Create an ID for an executable from its file name and a CRC of its path.
        /// </summary>
        public static string ID(string path)
        {
            string pathLower = path.ToLower();
            return System.IO.Path.GetFileName(pathLower) + "_" + Crc64.Compute(System.Text.Encoding.Unicode.GetBytes(pathLower)).ToString("x");
        }
    }
}
