/*
 * Registers Close with the back-button controller on Start and removes it on destroy; Close
 * destroys root.
 */
using UnityEngine;

using bellebex.unity;

public class InfoScreenClose : MonoBehaviour {

    public GameObject root;

	void Start () {
        SystemBackButtonController.Instance.addAction(Close);
	}

    public void Close()
    {
        Destroy(root);
    }

    void OnDestroy()
    {
        SystemBackButtonController.Instance.removeAction(Close, false);
    }
}
