public enum FleerMoveMode {
	Idle,
	Pause,
	Move,
	Flee,
	FollowAnim
}
