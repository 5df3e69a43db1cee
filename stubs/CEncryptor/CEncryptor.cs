// Stand-in for CEncryptor, the table cipher: its cipher and keys are not in the code, so this passes bytes through unchanged and decodes nothing.
using System.IO;

public static class CEncryptor
{
    // Returns the file's bytes as they are; the key is not used.
    public static byte[] DecryptToByte(string path, string key)
    {
        return File.ReadAllBytes(path);
    }

    // Copies the input stream to the output stream as it is; the key is not used.
    public static void EncryptToStream(Stream input, Stream output, string key)
    {
        input.CopyTo(output);
    }
}
