/*
 * Subclass of MD5 that adds only a public parameterless constructor.
 */
using System.Security.Cryptography;
using UnityEngine;

public class MD5CryptoServiceProvider : MD5
{
	public MD5CryptoServiceProvider(){}
}
