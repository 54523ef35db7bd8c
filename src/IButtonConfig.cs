/// <summary>
/// Receives the release of a Button.
/// </summary>
public interface IButtonConfig
{
	void OnRelease(Consts.ButtonCategory category, Consts.ButtonType type);
}
