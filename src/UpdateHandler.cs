/// <summary>
/// Per-frame handler of UpdateManager; gets the seconds since the last frame.
/// </summary>
public delegate void UpdateHandler(float deltaTime);
