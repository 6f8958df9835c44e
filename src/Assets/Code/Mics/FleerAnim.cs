/// <summary>
/// Fleer animations: idle, walk and run for each FleerTheme, plus None.
/// </summary>
public enum FleerAnim {
	None,
	Dog_idle,
	Dog_walk,
	Dog_run,
	ApeNofret_idle,
	ApeNofret_walk,
	ApeNofret_run,
	xDogSwim_idle,
	xDogSwim_walk,
	xDogSwim_run
}
