/*
 * Holds the item ids a merchant offers for sale.
 */
using UnityEngine;
using System.Collections.Generic;

public class Merchant : MonoBehaviour {
	public List<string> itemList = new List<string>();
}
