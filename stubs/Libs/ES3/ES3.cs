// Stand-in for Easy Save 3's ES3: typed keys and values kept in one json file, AES-encrypted with the settings' password.
// File: json {key: {"type": assembly-qualified type name, "value": ...}}; encrypted it is salt (16) + IV (16) + AES-CBC
// ciphertext, with the key derived from the password and the salt by PBKDF2.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class ES3
{
	public enum Location { File }

	public enum Directory { PersistentDataPath, DataPath }

	public enum EncryptionType { None, AES }

	private const int SaltSize = 16;
	private const int KeySize = 32;
	private const int Iterations = 10000;

	public static void Save<T>(string key, T value, ES3Settings settings)
	{
		JsonObject file = ReadFile(settings) ?? new JsonObject();
		Type type = value == null ? typeof(T) : value.GetType();
		file[key] = new JsonObject
		{
			["type"] = type.AssemblyQualifiedName,
			["value"] = JsonSerializer.SerializeToNode(value, type)
		};
		WriteFile(file, settings);
	}

	public static T Load<T>(string key, ES3Settings settings)
	{
		JsonObject file = ReadFile(settings);
		if (file == null)
		{
			throw new FileNotFoundException("File \"" + settings.FullPath + "\" could not be found.");
		}
		JsonNode entry;
		if (!file.TryGetPropertyValue(key, out entry))
		{
			throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.FullPath + "\".");
		}
		return ReadValue<T>(entry);
	}

	public static T Load<T>(string key, T defaultValue, ES3Settings settings)
	{
		JsonObject file = ReadFile(settings);
		JsonNode entry;
		if (file == null || !file.TryGetPropertyValue(key, out entry))
		{
			return defaultValue;
		}
		return ReadValue<T>(entry);
	}

	public static bool KeyExists(string key, ES3Settings settings)
	{
		JsonObject file = ReadFile(settings);
		return file != null && file.ContainsKey(key);
	}

	// The value is read as the type it was saved as when that type is a T (Load<object> of a saved List<string>),
	// else as T.
	private static T ReadValue<T>(JsonNode entry)
	{
		Type saved = Type.GetType((string)entry["type"], false);
		JsonNode value = entry["value"];
		if (saved != null && typeof(T).IsAssignableFrom(saved))
		{
			return (T)value.Deserialize(saved);
		}
		return value.Deserialize<T>();
	}

	private static JsonObject ReadFile(ES3Settings settings)
	{
		string path = settings.FullPath;
		if (!File.Exists(path))
		{
			return null;
		}
		byte[] bytes = File.ReadAllBytes(path);
		if (settings.encryptionType == EncryptionType.AES)
		{
			bytes = Decrypt(bytes, settings.encryptionPassword);
		}
		return JsonNode.Parse(bytes).AsObject();
	}

	private static void WriteFile(JsonObject file, ES3Settings settings)
	{
		byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(file);
		if (settings.encryptionType == EncryptionType.AES)
		{
			bytes = Encrypt(bytes, settings.encryptionPassword);
		}
		string path = settings.FullPath;
		System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, bytes);
	}

	private static byte[] Encrypt(byte[] plain, string password)
	{
		byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			byte[] result = new byte[salt.Length + aes.IV.Length + cipher.Length];
			salt.CopyTo(result, 0);
			aes.IV.CopyTo(result, salt.Length);
			cipher.CopyTo(result, salt.Length + aes.IV.Length);
			return result;
		}
	}

	// A wrong password fails here (bad padding) or, in the rare case the padding passes, in the json parse after.
	private static byte[] Decrypt(byte[] data, string password)
	{
		using (Aes aes = Aes.Create())
		{
			int ivSize = aes.BlockSize / 8;
			if (data.Length < SaltSize + ivSize)
			{
				throw new CryptographicException("The save file is too short to be encrypted data.");
			}
			byte[] salt = data.AsSpan(0, SaltSize).ToArray();
			byte[] iv = data.AsSpan(SaltSize, ivSize).ToArray();
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
			return aes.DecryptCbc(data.AsSpan(SaltSize + ivSize), iv);
		}
	}
}
