/*
 * Contract for screens that are notified through OnShow with a UISwitchEvent.
 */
using UnityEngine;

public interface IUISwitchScreen {

	void OnShow(UISwitchEvent e);
}
