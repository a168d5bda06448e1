/*
 * Relays a named broadcast to subscribers: only "OnLocalize" is handled, firing OnLanguageChange
 * if anyone listens, and any other name throws.
 */
using System;

public static class UIRoot {
    public static event ChangeLanguageCallback OnLanguageChange;

    public static void Broadcast(string funcName) {
        if (funcName == "OnLocalize") {
            if (OnLanguageChange != null) OnLanguageChange();
        } else {
            throw new NotImplementedException("UIRoot: Function not implemented (" + funcName + ")");
        }
    }
}
