/*
 * Extracts the RSA modulus and exponent from a Base64 DER public key by driving Mono's ASN1 parser
 * through reflection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.Security.Cryptography;

/// <summary>
/// 从公钥中解析出模数和指数
/// </summary>
internal class RSA
{
    #region simpleparseasn1

    /// <summary>
    /// 从公钥中解析出模数和指数
    /// </summary>
    public static void SimpleParseASN1(string publicKey, ref byte[] modulus, ref byte[] exponent)
    {
        #region MyRegion
        byte[] RGB_publicKey = Convert.FromBase64String(publicKey);
        Type asn1Type = System.Type.GetType("Mono.Security.ASN1");
        ConstructorInfo asn1Construct = asn1Type.GetConstructor(new Type[] { typeof(byte[]) });

        PropertyInfo propValue = asn1Type.GetProperty("Value");
        PropertyInfo propItem = asn1Type.GetProperty("Item");

        object asn1Object = asn1Construct.Invoke(new System.Object[] { RGB_publicKey });
        // Element 1 of the outer sequence is the key's bit string.
        object itemObj = propItem.GetValue(asn1Object, new object[] { 1 });

        byte[] modulusBytes = (byte[])propValue.GetValue(itemObj, null);

        // The first byte of a DER bit string counts its unused bits, so it is dropped before the
        // rest is parsed as the inner sequence.
        byte[] modulusBytesTemp = new byte[modulusBytes.Length - 1];

        Array.Copy(modulusBytes, 1, modulusBytesTemp, 0, modulusBytes.Length - 1);

        asn1Object = asn1Construct.Invoke(new System.Object[] { modulusBytesTemp });

        object itemObj_1 = propItem.GetValue(asn1Object, new object[] { 0 });
        object itemObj_2 = propItem.GetValue(asn1Object, new object[] { 1 });

        // Element 0 of the inner sequence is the modulus and element 1 the public exponent; DER
        // integers keep any leading zero byte.
        modulus = (byte[])propValue.GetValue(itemObj_1, null);
        exponent = (byte[])propValue.GetValue(itemObj_2, null);
        #endregion
    }
    #endregion
}
