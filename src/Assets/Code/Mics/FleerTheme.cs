/// <summary>
/// The three fleer themes; Scenes gives every task Dog.
/// </summary>
public enum FleerTheme {
	Dog,
	ApeNofret,
	xDogSwim
}
