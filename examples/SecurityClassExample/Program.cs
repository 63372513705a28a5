/*
 * Encrypts a file in place, prints its text, then decrypts it in place and prints it again. Exit
 * code 2 means no file argument was given, 1 means either step failed, and 0 means both succeeded.
 */
using System;
using System.IO;
using miraTor;

// Encrypts the file given on the command line in place, prints it, then decrypts it back.
class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: SecurityClassExample <file> [32-character key]");
			return 2;
		}
		string path = args[0];
		// The default key is 32 characters, one of the lengths the failure message accepts.
		string key = args.Length > 1 ? args[1] : "0123456789ABCDEF0123456789ABCDEF";
		var security = new Security_Class();

		// A null result is treated as failure, and the program stops before trying to decrypt.
		if (security.encrypt_File(path, key) == null)
		{
			Console.WriteLine("encrypt failed: the file is unchanged (the key must be 16, 24 or 32 bytes)");
			return 1;
		}
		Console.WriteLine("encrypted: " + File.ReadAllText(path));
		if (security.decrypt_File(path, key) == null)
		{
			Console.WriteLine("decrypt failed: the file is unchanged");
			return 1;
		}
		Console.WriteLine("decrypted: " + File.ReadAllText(path));
		return 0;
	}
}
