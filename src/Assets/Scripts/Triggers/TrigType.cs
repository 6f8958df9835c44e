public enum TrigType {
	Task,
	Transfo,
	Vehic,
	Anim,
	Badguy,
	Bagga,
	Block,
	Cam,
	Fleer,
	Obstacs,
	Sound
}
