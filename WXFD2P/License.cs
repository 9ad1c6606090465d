/*
 * Loads the licence for the four Aspose libraries from an embedded resource. Init calls Decrypt,
 * which Base64-decodes the resource text and RSA-decrypts it into the shared licStream, then hands
 * that stream to each library in turn. Init returns false instead of throwing on any failure.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using StringManager = WXFD2P.Properties.Resource;
namespace WXFD2P
{
    class License
    {
        private static Stream licStream;
        static string privatekey = "<RSAKeyValue>RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";

        /// <summary>
        /// Decrypts in blocks of the key size in bytes with OAEP padding and joins the plaintexts.
        /// For a 2048-bit key each read takes 256 bytes, so 512 bytes of input give two blocks, and
        /// a shorter final read is passed as is.
        /// </summary>
        private static byte[] RSADecrypt(byte[] text)
        {
            using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
            {
                RSA.FromXmlString(privatekey);
                int keySize = RSA.KeySize / 8;
                byte[] buffer = new byte[keySize];
                using (MemoryStream input = new MemoryStream(text))
                using (MemoryStream output = new MemoryStream())
                {
                    int readLine = input.Read(buffer, 0, keySize);
                    while (readLine > 0)
                    {
                        byte[] temp = new byte[readLine];
                        Array.Copy(buffer, 0, temp, 0, readLine);
                        byte[] decrypt = RSA.Decrypt(temp, true);
                        output.Write(decrypt, 0, decrypt.Length);
                        readLine = input.Read(buffer, 0, keySize);
                    }

                    return output.ToArray();
                }
            }
        }


        private static void Decrypt()
        {
            try
            {

                StreamReader steamReader =
                    new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(StringManager.AsposeLic)));
                byte[] enc = Convert.FromBase64String(steamReader.ReadToEnd());
                byte[] dec = RSADecrypt(enc);
                // licStream is static and replaced on every Decrypt call.
                licStream = new MemoryStream(dec);
                licStream.Position = 0;
                steamReader.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static bool Init()
        {
            try
            {
                Decrypt();

                Aspose.Slides.License licSlides = new Aspose.Slides.License();
                licSlides.SetLicense(licStream);
                // Each SetLicense reads the stream, so it is rewound to the start before the next
                // library reads it.
                licStream.Position = 0;

                Aspose.Pdf.License licPDF = new Aspose.Pdf.License();
                licPDF.SetLicense(licStream);
                licStream.Position = 0;

                Aspose.Cells.License licCells = new Aspose.Cells.License();
                licCells.SetLicense(licStream);
                licStream.Position = 0;

                Aspose.Words.License licWords = new Aspose.Words.License();
                licWords.SetLicense(licStream);
                licStream.Position = 0;
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
