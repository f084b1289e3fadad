/*
 * A menu button that shows a translated label and, when pressed, calls the TeslaGUIManager method
 * named after its ButtonFunction value. Start sets the label and, when autoLayout is on, moves the
 * button horizontally to a fixed fraction of the menu camera's width. RedoLanguage refreshes the
 * label in the same way.
 */
using System;
using Boo.Lang;
using UnityEngine;


[Serializable]
public class TeslaGUIButton : TeslaGUIElement
{
	[Serializable]
	public enum Position
	{
		Left,
		Right,
		Middle,
		LeftMiddle,
		RightMiddle
	}

	public ButtonFunction function;

	public bool activateObjectsOnPress;

	public TextMesh textContainer;

	public T.TRef defaultText;

	public bool doNotTranslate;

	public bool autoLayout;

	[HideInInspector]
	public TeslaGUIButton.Position layoutPosition;

	[HideInInspector]
	public int slotNumber;

	[HideInInspector]
	public InputType inputFunc;

	[HideInInspector]
	public int timeMultiplier;

	[HideInInspector]
	public ControllerSet controllerSet;

	public TeslaGUIButton()
	{
		this.slotNumber = 1;
	}

	public void Start()
	{
		if (this.textContainer && !this.doNotTranslate)
		{
			this.textContainer.text = T.get_ByRef(this.defaultText);
		}
		// Passed as the z depth for ScreenToWorldPoint; only the x of the result is used, so the
		// button keeps its own y and z.
		double distanceToCam = -45.24385;
		Camera cam = TeslaGUIManager.manager.menuCamera;
		if (this.autoLayout)
		{
			// Each screen x uses integer division before the float cast. At 1920 pixels wide, Left
			// gives 1280, LeftMiddle 1173, Middle 960, RightMiddle 747 and Right 274.
			if (this.layoutPosition == TeslaGUIButton.Position.Left)
			{
				float horizontalPos = cam.ScreenToWorldPoint(new Vector3((float)(cam.pixelWidth - cam.pixelWidth / 3), (float)(cam.pixelHeight / 2), (float)distanceToCam)).x;
				Vector3 position = base.transform.position;
				position.x = horizontalPos;
				base.transform.position = position;
			}
			else if (this.layoutPosition == TeslaGUIButton.Position.LeftMiddle)
			{
				float horizontalPos = cam.ScreenToWorldPoint(new Vector3((float)(cam.pixelWidth / 2 + cam.pixelWidth / 9), (float)(cam.pixelHeight / 2), (float)distanceToCam)).x;
				Vector3 position = base.transform.position;
				position.x = horizontalPos;
				base.transform.position = position;
			}
			else if (this.layoutPosition == TeslaGUIButton.Position.Right)
			{
				float horizontalPos = cam.ScreenToWorldPoint(new Vector3((float)(cam.pixelWidth / 7), (float)(cam.pixelHeight / 2), (float)distanceToCam)).x;
				Vector3 position = base.transform.position;
				position.x = horizontalPos;
				base.transform.position = position;
			}
			else if (this.layoutPosition == TeslaGUIButton.Position.RightMiddle)
			{
				float horizontalPos = cam.ScreenToWorldPoint(new Vector3((float)(cam.pixelWidth / 2 - cam.pixelWidth / 9), (float)(cam.pixelHeight / 2), (float)distanceToCam)).x;
				Vector3 position = base.transform.position;
				position.x = horizontalPos;
				base.transform.position = position;
			}
			else if (this.layoutPosition == TeslaGUIButton.Position.Middle)
			{
				float horizontalPos = cam.ScreenToWorldPoint(new Vector3((float)(cam.pixelWidth / 2), (float)(cam.pixelHeight / 2), (float)distanceToCam)).x;
				Vector3 position = base.transform.position;
				position.x = horizontalPos;
				base.transform.position = position;
			}
		}
	}

	public void RedoLanguage()
	{
		if (this.textContainer && !this.doNotTranslate)
		{
			this.textContainer.text = T.get_ByRef(this.defaultText);
		}
	}

	public override ICallable Function()
	{
		if (this.activateObjectsOnPress)
		{
			base.ActivateYourObject();
		}
		// Looks up the public TeslaGUIManager method whose name equals the enum value's name and
		// invokes it on the manager with this button as the only argument. If no method has that
		// name, GetMethod returns null; if the name is overloaded, GetMethod throws.
		typeof(TeslaGUIManager).GetMethod(Enum.GetName(typeof(ButtonFunction), this.function)).Invoke(TeslaGUIManager.manager, new object[]
		{
			this
		});
		// Always returns null; the invoked manager method does the work.
		return default(ICallable);
	}
}
