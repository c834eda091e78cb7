/*
 * Inspector-editable data for one store product, keyed by localID, which StoreManager indexes and
 * StoreItem reads for names, icon and maxOwnable.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreItemInfo
{
    public string localID;
    public string nameID;
    public string descriptionID;
    public string iconNameID;
    public string metroStoreID;
    public int maxOwnable;
    public int coinToAssignWhenPurchased;
    public int discount;
}
