/*
 * Base for item renderers, adding a public eventHandler that subclasses assign.
 */
using UnityEngine;

public class UIItemRenderer : UIScriptBehaviour
{
    public TypeEventHandler eventHandler = null;
}
