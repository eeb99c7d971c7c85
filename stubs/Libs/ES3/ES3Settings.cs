// Stand-in for Easy Save 3's ES3Settings: where the save file lies and how it is encrypted.
using System.IO;
using UnityEngine;

public class ES3Settings
{
	public ES3.Location location = ES3.Location.File;
	public ES3.Directory directory = ES3.Directory.PersistentDataPath;
	public string path = "SaveFile.es3";
	public ES3.EncryptionType encryptionType = ES3.EncryptionType.None;
	public string encryptionPassword = "password";

	public ES3Settings(ES3.EncryptionType encryptionType, string encryptionPassword)
	{
		this.encryptionType = encryptionType;
		this.encryptionPassword = encryptionPassword;
	}

	// As in Easy Save: an absolute path is taken as it is, a relative one lies in the chosen directory.
	public string FullPath
	{
		get
		{
			if (Path.IsPathRooted(path))
			{
				return path;
			}
			if (directory == ES3.Directory.DataPath)
			{
				return Path.GetFullPath(Path.Combine(Application.dataPath, path));
			}
			return Path.GetFullPath(Path.Combine(Application.persistentDataPath, path));
		}
	}
}
