/*
 * Pairs a store product identifier with its Unity Purchasing product type.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public struct IAPProduct
{
    public string productID;
    public ProductType productType;
}
