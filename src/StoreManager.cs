/*
 * Serializable store data: saved ad-removal and rating values, and product entries with id, price
 * and value.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class StoreData {
    public bool isRemoveAds;
    public int rated;
}

[Serializable]
public class Products {
    public string id;
    public string price;
    public int value;
    public bool isRemoveAds;
}
