using System;
using soldaRen;

// Enables the security settings, reads them back, disables them and reads them again.
class Program
{
	static void Main(string[] args)
	{
		string user = args.Length > 0 ? args[0] : "rtuuser";
		string pass = args.Length > 1 ? args[1] : "rtupass";
		string key = args.Length > 2 ? args[2] : "0123456789ABCDEF0123456789ABCDEF";

		SecurityAPI.EnableSecurity(user, pass, key);
		Print("after enable");
		SecurityAPI.DisableSecurity();
		Print("after disable");
	}

	static void Print(string when)
	{
		Console.WriteLine($"{when}: enabled={SecurityAPI.IsSecurityEnable()} user='{SecurityAPI.GetUser()}' password='{SecurityAPI.GetPassword()}' key='{SecurityAPI.velvatixGetKey()}'");
	}
}
