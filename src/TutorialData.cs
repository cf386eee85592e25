/*
 * Serializable set of boolean flags, all false until set.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialData
{
    public bool isUILeage, isUIPreShow, isDrag;
    public bool isCritUpgrade, isStunUpgrade;
    public bool isCrit, isStun, isHp, isPower;
    public bool isFirstLeague;
}
