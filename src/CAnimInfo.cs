/*
 * Keeps animation speed tables keyed by animator state, each mapping an animation name to a speed.
 * GetAnimSpeed returns the whole table for a state, or null when that state has none.
 */
using System.Collections.Generic;

public class CAnimInfo {
	public struct stAnimEvent {
		public string AnimName;
		public float Seconds;
	}

	public struct stAnimMotion {
		public CAnimatorController.e_State StateType;
		public List<string> AnimNames;
	}

	public int ActionID = 0;
	public Dictionary<CAnimatorController.e_State, Dictionary<string, float>> StoreAnimSpeed = new Dictionary<CAnimatorController.e_State, Dictionary<string, float>>();

	public void OnDestroy() {
	}

	public Dictionary<string, float> GetAnimSpeed(CAnimatorController.e_State s) {
		if(StoreAnimSpeed.ContainsKey( s )) {
			return StoreAnimSpeed[s];
		}
		return null;
	}
}
