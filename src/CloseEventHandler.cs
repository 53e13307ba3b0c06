/// <summary>
/// Called when an Alert closes, with the value of the button that closed it (Alert.OK / Alert.YES is 1, the other
/// button 2).
/// </summary>
public delegate void CloseEventHandler(uint detail);
