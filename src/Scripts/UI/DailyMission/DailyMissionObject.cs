/*
 * Holds one daily mission: its start time, type, status, minigame and food ids, and progress
 * toward valueToReach.
 */
using System;

public class DailyMissionObject
{
    public DateTime startDate;
    public DAILY_MISSION_TYPE type;
    public DAILY_MISSION_STATUS status;
    public int idMinigame;
    public int idFood;
    public int currentValue;
    public int valueToReach;
}
