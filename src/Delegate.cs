/// <summary>
/// A PlayController listener, told whenever the level starts or stops playing.
/// </summary>
public delegate void Delegate(bool isPlaying);
