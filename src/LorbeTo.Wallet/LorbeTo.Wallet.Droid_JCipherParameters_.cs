/*
 * Holds cipher settings for JSON; the byte-array constructor stores the initialization vector as a
 * hex string under the required "iv" key.
 */
using System;
using LorbeTo;

[Serializable]
[PreserveAttribute(AllMembers = true, Conditional = true)]
[SerializableObject]
public class CipherParams
{
	[SerializedName("iv", PropertyRequirement.Always)]
	public string Iv;

	public CipherParams()
	{
	}

	public CipherParams(byte[] iv)
	{
		this.Iv = Hex.Encode(iv, false);
	}
}
