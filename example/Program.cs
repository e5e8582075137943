// Example host: builds a parameter file from its arguments and runs the encoder's three jobs on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;

namespace Params16bitsEncodersExample {

    /// <summary>
    /// Does the host's part. Arguments: NAME VALUE[:BYTES]... [= HEXBYTE...], values in hex, two bytes wide
    /// unless BYTES says otherwise; DOWNGRADED_MODE, when set, turns downgraded communication on in that mode.
    /// </summary>
    public static class Program {

        private const string EXTRADATAPM = "ATV12#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";

        /// <summary>
        /// Loads the encoder as the host does; a null mode leaves downgraded communication off.
        /// </summary>
        public static Params16bitsEncoders.Params16bitsEncoders CreateEncoder(string downgradedMode) {
            Params16bitsEncoders.Params16bitsEncoders encoder = new Params16bitsEncoders.Params16bitsEncoders();
            encoder.kernel = new Kernel();
            encoder.kernel.ElementsProvider[EXTRADATAPM] = new ParametersManagerBrick {
                { DOWNGRADEDCOMPATH, new ValueAttribute(downgradedMode != null, 1) },
                { DOWNGRADEDMODEPATH, new ValueAttribute(downgradedMode, 0) }
            };
            return encoder;
        }

        public static void Main(string[] args) {
            int separator = Array.IndexOf(args, "=");
            if (separator < 0) {
                separator = args.Length;
            }
            List<FileContentElement> content = new List<FileContentElement>();
            for (int i = 1; i < separator; i++) {
                string[] value = args[i].Split(':');
                int width = value.Length > 1 ? int.Parse(value[1]) : 2;
                content.Add(new FileContentElement(new ValueAttribute(ulong.Parse(value[0], NumberStyles.HexNumber), width)));
            }
            FileContent file = new FileContent(args[0], content);
            Params16bitsEncoders.Params16bitsEncoders encoder = CreateEncoder(Environment.GetEnvironmentVariable("DOWNGRADED_MODE"));
            Console.WriteLine(BitConverter.ToString(encoder.EncodeContent(file)).Replace('-', ' '));

            if (separator < args.Length) {
                byte[] data = new byte[args.Length - separator - 1];
                for (int i = 0; i < data.Length; i++) {
                    data[i] = byte.Parse(args[separator + 1 + i], NumberStyles.HexNumber);
                }
                Console.WriteLine(encoder.CanWriteData(file, data));
                encoder.WriteInFile(file, data);
                List<string> values = new List<string>();
                foreach (FileContentElement element in content) {
                    values.Add(string.Format("{0:X}", ((ValueAttribute)element.GetAttribute()).Value));
                }
                Console.WriteLine(string.Join(" ", values));
            }
        }
    }
}
