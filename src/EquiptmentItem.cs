using System;
using UnityEngine;

/// <summary>
/// Outfit items of the equipment dataset: skin and face are looks, hair, gloves and shoes add
/// power, shirt and pant add hp.
/// </summary>
[Serializable]
public class Skin
{
    public Color color;
    public int price;
}

[Serializable]
public class Face
{
    public Sprite spr;
    public int price;
}

[Serializable]
public class Hair
{
    public string name;
    public Sprite spr;
    public int price;
    public int power;
}

[Serializable]
public class Glove
{
    public string name;
    public Sprite spr;
    public int price;
    public int power;
}

[Serializable]
public class Shoe
{
    public string name;
    public Sprite spr;
    public int price;
    public int power;
}

[Serializable]
public class Shirt
{
    public string name;
    public Sprite sprBody;
    public Sprite sprUpper;
    public Sprite sprLower;
    public int price;
    public int hp;
}

[Serializable]
public class Pant
{
    public string name;
    public Sprite sprBody;
    public Sprite sprUpper;
    public Sprite sprLower;
    public int price;
    public int hp;
}
