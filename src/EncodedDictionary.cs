/*
 * A list of key/value pairs that finds entries by the contents of a byte-array key rather than by
 * reference, so two distinct arrays holding the same bytes reach the same entry. Every lookup is a
 * linear scan that compares lengths, then bytes, and Add keeps keys unique by checking ContainsKey
 * first.
 */
using Galnovo;
using System.Collections.Generic;

public class EncodedDictionary<T> : List<SerializablePair<byte[], T>>
{
	/// <summary>
	/// Reading a missing key returns default(T); writing a missing key changes nothing and adds no
	/// entry.
	/// </summary>
	public T this[byte[] pKey]
	{
		get
		{
			foreach (SerializablePair<byte[], T> item in this)
			{
				if (item.Key != null && this.ByteArrayEqual(item.Key, pKey))
				{
					return item.Value;
				}
			}
			return default(T);
		}
		set
		{
			foreach (SerializablePair<byte[], T> item in this)
			{
				if (item.Key != null && this.ByteArrayEqual(item.Key, pKey))
				{
					item.Value = value;
					break;
				}
			}
		}
	}

    /// <summary>
    /// A key that is already present is ignored, so the first value stored for it stays.
    /// </summary>
    public void Add(byte[] pKey, T pValue)
    {
		if (this.ContainsKey(pKey)) {
			return;
		}

        this.Add(new SerializablePair<byte[], T>(pKey, pValue));
    }

    public void TryGetValue(byte[] pKey, out T opValue)
    {
		opValue = this[pKey];
    }

    public bool ContainsKey(byte[] pKey)
    {
		foreach (SerializablePair<byte[], T> item in this)
		{
			if (this.ByteArrayEqual(item.Key, pKey))
			{
				return true;
			}
		}
		return false;
    }

	public bool ByteArrayEqual(byte[] pFirst, byte[] pSecond)
	{
		if (pFirst.Length != pSecond.Length)
		{
			return false;
		}
		for (int i = 0; i < pFirst.Length; i++)
		{
			if (pFirst[i] != pSecond[i])
			{
				return false;
			}
		}
		return true;
	}

	public bool ContainsKey(byte[] pKey, out SerializablePair<byte[], T> opItem)
	{
		opItem = null;
		foreach (SerializablePair<byte[], T> item in this)
		{
			if (this.ByteArrayEqual(item.Key, pKey))
			{
				opItem = item;
				return true;
			}
		}
		return false;
	}

	public void Remove(byte[] pKey)
	{
		SerializablePair<byte[], T> item = null;
		if (this.ContainsKey(pKey, out item))
		{
			this.Remove(item);
		}
	}
}
