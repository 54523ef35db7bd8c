/// <summary>
/// Receives a press on a Tap area (its taparea id).
/// </summary>
public interface IEventConfig
{
	void OnRelease(int taparea);
}
