/*
 * Holds two public constants: a device ID and a country code.
 */
using UnityEngine;

public class Test
{
	//取得元がない時に代わりに使用されるデバイスID
	public const string DEVICE_ID = "123456789";
	//取得元がない時に代わりに使用される言語
	public const string COUNTRY = "JP";
}
