/*
 * Shows a networked object's owner name above it in a TextMesh, with the actor's current health
 * underneath tinted red, yellow or lime according to two thresholds, falling back to scene,
 * unknown or empty text when there is no owner or view.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Actor;

[RequireComponent(typeof (PhotonView))]
public class ShowInfoOfPlayerTest : MonoBehaviour
{
	public TextMesh textMesh;
    public PhotonView photonView;
    public BaseActor actor;

    private PhotonPlayer owner;
    private string playerName;

    public string currentText;
    
    public int healtWarningLimit = 500;
    public int healtFatalLimit = 100;

    private void Start()
	{
		if (photonView == null)
		{
			photonView = GetComponent<PhotonView>();
		}

	    if (actor == null)
	    {
	        actor = GetComponent<BaseActor>();
	    }
    }

	private void Update()
	{
	    if (photonView != null)
		{
			// The name is rebuilt only when the owner changes; an owner with an empty name is
			// shown as actor: followed by its ID.
			if (owner != photonView.owner)
			{
				owner = photonView.owner;
				if (owner != null)
				{
					playerName = string.IsNullOrEmpty(owner.name) ? "actor:" + owner.ID : owner.name;
				}
				else
				{
					playerName = "n/a";
				}
			}

		    if (owner != null)
            {
                if (actor == null)
                {
                    currentText = playerName;
                }
                else if ((int)actor.CurrentHealth < healtFatalLimit)
				{
                    // Health is cast to int before the comparison, so with the defaults 99.9 is
                    // red, 100 through 499.9 is yellow, and 500 or more is lime.
                    currentText = string.Format("{0}\n<color=red>[{1}]</color>", playerName, actor.CurrentHealth);
				}
                else if ((int)actor.CurrentHealth < healtWarningLimit)
				{
                    currentText = string.Format("{0}\n<color=yellow>[{1}]</color>", playerName, actor.CurrentHealth);
				}
				else
				{
                    currentText = string.Format("{0}\n<color=lime>[{1}]</color>", playerName, actor.CurrentHealth);
				}
			}
			else if (photonView.isSceneView)
			{
				// A view without an owner that belongs to the scene is labelled scene.
				currentText = "scene";
			}
			else
			{
				currentText = "unknown";
			}
		}
		else
		{
			currentText = string.Empty;
		}

		// The TextMesh is assigned only when the text has changed, not on every frame.
		if (textMesh.text != currentText)
		{
			textMesh.text = currentText;
		}
	}
}
