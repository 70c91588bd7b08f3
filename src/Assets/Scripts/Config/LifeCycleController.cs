/*
 * LifeCycleTick runs on a repeating timer and applies one tick unless the app is paused or there
 * is no status yet. ForwardFromSaveDate turns the time since a saved date into whole ticks.
 * Forward subtracts the per-tick amounts from hunger, happiness, hygiene and energy, may set
 * sickness, and recomputes the character status. PrepareForSimulate copies the real stats into the
 * simulated ones, which SimulateLifeCycleTick then lowers one clamped tick at a time, leaving the
 * real values alone.
 */
using System;
using UnityEngine;

// The pet's life: its needs fall one tick every lifeCycleWhereAppIsClosed seconds, while playing and while away.
public class LifeCycleController : Singleton<LifeCycleController> {
	public float lifeCycleWhereAppIsClosed = 60f;
	public int hungerPerTick = 8;
	public int happinessPerTick = 6;
	public int hygienePerTick = 5;
	public int energyPerTick = 6;
	public int energyRestoredSleepingPerTick = 35;
	private DateTime lastForwardedDate;

	void Start() {
		// The first tick comes after one full period, not at start.
		InvokeRepeating("LifeCycleTick", lifeCycleWhereAppIsClosed, lifeCycleWhereAppIsClosed);
	}

	void LifeCycleTick() {
		if (!GC.I().appIsPaused && Singleton<PlayerController>.I.status != null) {
			// While the pet sleeps, time spent in the app is also added to
			// elapsedTimeSinceLastSession.
			if (Singleton<PlayerController>.I.status.isSleeping) GC.I().elapsedTimeSinceLastSession += lifeCycleWhereAppIsClosed;
			Forward(1);
		}
	}

	public void ForwardFromSaveDate(DateTime from, bool isInitialLoad) {
		// Focus and pause both report the same time away: it counts once.
		if (from == default(DateTime) || (!isInitialLoad && from == lastForwardedDate)) {
			return;
		}
		lastForwardedDate = from;
		// Measured against the local clock; a save date in the future gives zero or negative
		// seconds and changes nothing.
		double seconds = (DateTime.Now - from).TotalSeconds;
		if (seconds <= 0) {
			return;
		}
		GC.I().elapsedTimeSinceLastSession += seconds;
		// Time away is capped at 1314000 seconds, 21900 ticks at 60 seconds each; for example 150
		// seconds gives 2 ticks, and the leftover 30 seconds are dropped.
		Forward((int)(Math.Min(seconds, 1314000d) / lifeCycleWhereAppIsClosed));
	}

	void Forward(int ticks) {
		PlayerController.Status status = Singleton<PlayerController>.I.status;
		status.Hunger -= hungerPerTick * ticks;
		status.Happiness -= happinessPerTick * ticks;
		status.Hygiene -= hygienePerTick * ticks;
		// While sleeping EnergyPerTick is negative, so subtracting it raises energy: 2 ticks add
		// 70.
		status.Energy -= EnergyPerTick(status) * ticks;
		// Forward only ever sets isSick; it never clears it.
		if (status.Hunger == 0 || status.Hygiene == 0) {
			status.isSick = true;
		}
		status.currentCharacterStatus = Singleton<PlayerController>.I.GetCharacterStatus();
	}

	int EnergyPerTick(PlayerController.Status status) {
		return status.isSleeping ? -energyRestoredSleepingPerTick : energyPerTick;
	}

	public void PrepareForSimulate() {
		PlayerController.Status status = Singleton<PlayerController>.I.status;
		status.simulatedHunger = status.Hunger;
		status.simulatedHappiness = status.Happiness;
		status.simulatedEnergy = status.Energy;
		status.simulatedHygiene = status.Hygiene;
	}

	public void SimulateLifeCycleTick() {
		PlayerController.Status status = Singleton<PlayerController>.I.status;
		// Each simulated stat stays within 0 to MAX_STATUS_VALUE, so simulated sleep cannot push
		// energy past the maximum.
		status.simulatedHunger = Mathf.Clamp(status.simulatedHunger - hungerPerTick, 0, PlayerController.MAX_STATUS_VALUE);
		status.simulatedHappiness = Mathf.Clamp(status.simulatedHappiness - happinessPerTick, 0, PlayerController.MAX_STATUS_VALUE);
		status.simulatedHygiene = Mathf.Clamp(status.simulatedHygiene - hygienePerTick, 0, PlayerController.MAX_STATUS_VALUE);
		status.simulatedEnergy = Mathf.Clamp(status.simulatedEnergy - EnergyPerTick(status), 0, PlayerController.MAX_STATUS_VALUE);
	}
}
