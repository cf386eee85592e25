/*
 * Serializable league standings: one LeagueBase per entry in bases plus one for the player, with a
 * match counter starting at 0.
 */
using System;
using UnityEngine;

[Serializable]
public class LeagueBase
{
    public string champion;
    public int rank;
    public int win;
    public int lose;
    public int point;
}

[Serializable]
public class LeaguageData
{
    public LeagueBase[] bases;
    public LeagueBase player;
    public int match = 0;
}
