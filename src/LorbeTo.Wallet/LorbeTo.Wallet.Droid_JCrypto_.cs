/*
 * Describes the "crypto" section of a keystore JSON document, with the KDF parameter type as T.
 * The constructor takes raw bytes and stores the ciphertext, MAC, IV and salt as hex strings, so
 * the object can be serialized as is.
 */
using System;
using LorbeTo;

[Serializable]
[SerializableObject]
[PreserveAttribute(AllMembers = true, Conditional = true)]
public class KeystoreCrypto<T> where T : KdfParams
{
	[SerializedName("cipher", PropertyRequirement.Always)]
	public string Cipher;

	[SerializedName("cipherparams", PropertyRequirement.Always)]
	public CipherParams CipherSettings;

	[SerializedName("ciphertext", PropertyRequirement.Always)]
	public string Ciphertext;

	[SerializedName("kdf", PropertyRequirement.Always)]
	public string Kdf;

	[SerializedName("kdfparams", PropertyRequirement.Always)]
	public T KdfParams;

	[SerializedName("mac", PropertyRequirement.Always)]
	public string Mac;

	public KeystoreCrypto()
	{
	}

	public KeystoreCrypto(string cipher, byte[] ciphertext, byte[] iv, byte[] mac, byte[] salt, T kdfParams, string kdf)
	{
		this.Cipher = cipher;
		this.Ciphertext = Hex.Encode(ciphertext, false);
		this.Mac = Hex.Encode(mac, false);
		this.CipherSettings = new CipherParams(iv);
		this.KdfParams = kdfParams;
		// The salt is written into the caller's kdfParams object itself rather than a copy, so
		// that object should not be shared between keystores.
		this.KdfParams.Salt = Hex.Encode(salt, false);
		this.Kdf = kdf;
	}
}
