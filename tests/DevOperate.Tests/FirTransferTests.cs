using System;
using System.IO;
using System.Linq;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The FIR pages' coefficient transfer: written to the stand-in in chunks and read back.</summary>
    public class FirTransferTests : StandInTest
    {
        [Fact]
        public void FirCoefficientsWrittenInChunksReadBackEqual()
        {
            DevRelatedInfo rel = Register(29);
            float[] coefs = Enumerable.Range(0, 200).Select(i => (float)Math.Sin(i * 0.1) / (i + 1)).ToArray();
            // 200 coefficients in chunks of at most 69 give 69 + 69 + 62, which is 3 chunks.
            Assert.Equal(3, FirTransfer.ChunkCount(coefs.Length));
            Assert.True(FirTransfer.Write(rel.Guid, 5, coefs));

            var chunks = ReadFir(rel, 5, coefs.Length, out int end);
            Assert.Equal(1, end);
            Assert.Equal(new[] { 69, 69, 62 }, Enumerable.Range(0, 3).Select(i => chunks[i].Length));
            Assert.Equal(coefs, Enumerable.Range(0, 3).SelectMany(i => chunks[i]).ToArray());
        }

        [Fact]
        public void CoefficientFileExportedAndImportedIsUnchanged()
        {
            // The values include a tiny one, one that formats in exponent form, zero and an
            // irrational one, to exercise the format's precision.
            float[] coefs = { 0.5f, -0.000123456f, 42f, 0f, 1e-7f, (float)Math.PI / 10 };
            string file = Path.GetTempFileName();
            try
            {
                // DevDataOpr.WriteFir writes one FormatCoef line per coefficient; InputFir reads them back.
                File.WriteAllLines(file, coefs.Select(FirTransfer.FormatCoef));
                bool res = false;
                Assert.Equal(coefs, FirTransfer.ReadFile(file, ref res));
                Assert.True(res);
                // After the bad line, the coefficients before it still come back and res is set to
                // false.
                File.AppendAllText(file, "x\n");
                Assert.Equal(coefs, FirTransfer.ReadFile(file, ref res));
                Assert.False(res);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
