// Tests of the encoder's three jobs, on files built from the host framework's stand-in.
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;
using Params16bitsEncodersExample;
using Xunit;

namespace Params16bitsEncoders.Tests {

    public class Params16bitsEncodersTests {

        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own encoder,
        /// created with a null mode so the environment brick holds downgraded communication off.
        /// </summary>
        private readonly Params16bitsEncoders encoder = Program.CreateEncoder(null);

        /// <summary>
        /// A null in values becomes an element whose attribute is null, which the encoding tests
        /// use as an empty slot.
        /// </summary>
        private static FileContent File(string name, params ValueAttribute[] values) {
            List<FileContentElement> content = new List<FileContentElement>();
            foreach (ValueAttribute value in values) {
                content.Add(new FileContentElement(value));
            }
            return new FileContent(name, content);
        }

        /// <summary>
        /// Reads each element back through its ValueAttribute, so the tests call it only on files
        /// with no null slots.
        /// </summary>
        private static ulong[] Values(FileContent file) {
            List<ulong> values = new List<ulong>();
            foreach (FileContentElement element in file.GetContent()) {
                values.Add(Convert.ToUInt64(((ValueAttribute)element.GetAttribute()).Value));
            }
            return values.ToArray();
        }

        private static FileContent ThreeValues() {
            return File("0.1.0", new ValueAttribute(0x1234, 2), new ValueAttribute(0x5678, 2), new ValueAttribute(0x9ABC, 2));
        }

        [Fact]
        public void EncodeContent_GivesTwoBytesAValueLowByteFirst() {
            Assert.Equal(new byte[] { 0x34, 0x12, 0x78, 0x56, 0xBC, 0x9A }, encoder.EncodeContent(ThreeValues()));
            // The one-byte 0x07 still takes two bytes, 07 00, and the null slot is expected to
            // give 00 00.
            Assert.Equal(new byte[] { 0x07, 0x00, 0x00, 0x00 }, encoder.EncodeContent(File("0.1.0", new ValueAttribute(0x07, 1), null)));
        }

        [Fact]
        public void EncodeContent_PacksOnlyTwoValued0021xFilesIntoThreeBytes() {
            // Two values in a file of this name are expected to shrink to three bytes: 0x1234 as
            // 34 12, then 07 alone.
            Assert.Equal(new byte[] { 0x34, 0x12, 0x07 },
                encoder.EncodeContent(File("0.0.2.2", new ValueAttribute(0x1234, 2), new ValueAttribute(0x07, 1))));
            // The expected bytes are 34 12 00 even though the null slot comes first.
            Assert.Equal(new byte[] { 0x34, 0x12, 0x00 }, encoder.EncodeContent(File("0.0.2.1", null, new ValueAttribute(0x1234, 2))));
            // A third value turns packing off, so each value takes two bytes again.
            Assert.Equal(new byte[] { 0x34, 0x12, 0x78, 0x56, 0x01, 0x00 },
                encoder.EncodeContent(File("0.0.2.0", new ValueAttribute(0x1234, 2), new ValueAttribute(0x5678, 2), new ValueAttribute(1, 2))));
        }

        [Fact]
        public void CanWriteData_ReadsTheEnvironmentBrickOnlyWhenTheValueCountDiffers() {
            // Four bytes cover only two of the three values, and a set mode is expected to accept
            // them.
            Assert.True(Program.CreateEncoder("DRIVE_SUP").CanWriteData(ThreeValues(), new byte[4]));

            Params16bitsEncoders unloaded = new Params16bitsEncoders();
            // With no kernel, the same four bytes throw, which shows the brick is read for them.
            Assert.Throws<NullReferenceException>(() => unloaded.CanWriteData(ThreeValues(), new byte[4]));
            // Six, five and zero bytes are all expected to pass without the kernel being touched.
            Assert.True(unloaded.CanWriteData(ThreeValues(), new byte[6]));
            Assert.True(unloaded.CanWriteData(ThreeValues(), new byte[5]));
            Assert.True(unloaded.CanWriteData(ThreeValues(), new byte[0]));
        }

        [Fact]
        public void WriteInFile_EvenDataSetsEveryValue() {
            FileContent file = ThreeValues();
            encoder.WriteInFile(file, new byte[] { 0x01, 0x00, 0x02, 0x00, 0x03, 0x00 });
            Assert.Equal(new ulong[] { 1, 2, 3 }, Values(file));
        }

        [Fact]
        public void WriteInFile_ShortOrEmptyDataSetsOnlyTheLeadingValues() {
            FileContent file = ThreeValues();
            encoder.WriteInFile(file, new byte[] { 0x01, 0x00 });
            Assert.Equal(new ulong[] { 1, 0x5678, 0x9ABC }, Values(file));
            encoder.WriteInFile(file, new byte[0]);
            Assert.Equal(new ulong[] { 1, 0x5678, 0x9ABC }, Values(file));
            // 02 00 sets the first value to 2, and the lone trailing 03 is expected to set the
            // second to 3.
            encoder.WriteInFile(file, new byte[] { 0x02, 0x00, 0x03 });
            Assert.Equal(new ulong[] { 2, 3, 0x9ABC }, Values(file));
        }

        [Fact]
        public void WriteInFile_LeavesARefusedValueAndWritesTheRest() {
            FileContent file = File("0.1.0", new ValueAttribute(0x12, 1), new ValueAttribute(0x5678, 2));
            // 0x1234 does not fit the one-byte first value, so ChangeFrom throws; the test expects
            // 0x12 to stay and 2 to still reach the second value.
            encoder.WriteInFile(file, new byte[] { 0x34, 0x12, 0x02, 0x00 });
            Assert.Equal(new ulong[] { 0x12, 2 }, Values(file));
        }

        [Fact]
        public void WriteInFile_GivesAPackedFileItsTwoValuesBack() {
            // Encoding 0x1234 and 0x07 under this name packs them into 34 12 07, and writing those
            // three bytes back should restore both values.
            byte[] encoded = encoder.EncodeContent(File("0.0.2.0", new ValueAttribute(0x1234, 2), new ValueAttribute(0x07, 1)));
            FileContent file = File("0.0.2.0", new ValueAttribute(0, 2), new ValueAttribute(0, 1));
            encoder.WriteInFile(file, encoded);
            Assert.Equal(new ulong[] { 0x1234, 0x07 }, Values(file));
        }
    }
}
