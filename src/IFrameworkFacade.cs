/*
 * Exposes shared framework services: an event center, three UI managers, the UI camera, audio and
 * two settings flags.
 */
using UnityEngine;

public interface IFrameworkFacade {
	EventCenter<object> ec { get; }

	UIMgr ui { get; }

	UIMgr ui3d { get; }

	UIMgr ui2d { get; }

	Camera uiCamera { get; }

	AudioMgr audio { get; }

	bool isSound { get; }

	bool isVibrate { get; }
}
