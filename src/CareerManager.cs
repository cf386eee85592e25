/*
 * Serializable records for a player's profile: name, rates and prices, looks, and equipment for
 * each slot. Each EquiptmentData holds the equipped value, which defaults to 0, and an unlocked
 * list that starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EquiptmentData
{
    public int equipted = 0;
    public List<int> unlockeds = new List<int>();
}

[Serializable]
public class PlayerData
{
    public string name;
    public string sprNational;
    public double critPrice;
    public double stunPrice;
    public int critRate;
    public int stunRate;
    public int skin;
    public int face;
    public EquiptmentData hair;
    public EquiptmentData shirt;
    public EquiptmentData glove;
    public EquiptmentData pant;
    public EquiptmentData shoe;
}
