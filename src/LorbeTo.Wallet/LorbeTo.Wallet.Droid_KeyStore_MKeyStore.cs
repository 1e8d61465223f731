/*
 * Represents the top-level keystore JSON document, generic over the KDF parameter type; address is
 * omitted when null, while crypto, id and version are always written.
 */
using System;
using LorbeTo;

[Serializable]
[SerializableObject]
[PreserveAttribute(AllMembers = true, Conditional = true)]
public class Keystore<T> where T : KdfParams
{
	[SerializedName("address", PropertyPresence.IgnoreNull)]
	public string Address;

	[SerializedName("crypto", PropertyRequirement.Always)]
	public KeystoreCrypto<T> Crypto;

	[SerializedName("id", PropertyRequirement.Always)]
	public string Id;

	[SerializedName("version", PropertyRequirement.Always)]
	public int Version;
}
