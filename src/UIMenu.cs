/*
 * Base for menus: Setup stores the AppController that subclasses use, then calls the overridable
 * OnSetup hook.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.UI;

public class UIMenu : UIMenuBase
{
	protected AppController appController;

	public void Setup(AppController controller)
	{
		appController = controller;
		OnSetup();
    }

	public virtual void OnSetup()
    {
        
    }
}
