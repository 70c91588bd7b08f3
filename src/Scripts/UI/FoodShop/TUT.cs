// Short access to the tutorial step kept by the GameController.
public static class TUT {
	public static bool IsActive() {
		GameController.TUTORIAL_STEP step = Current();
		return step != GameController.TUTORIAL_STEP.NONE && step != GameController.TUTORIAL_STEP.STEP_099_FINISHED;
	}

	public static GameController.TUTORIAL_STEP Current() {
		return GC.I().currentTutorialStep;
	}
}
