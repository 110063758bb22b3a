// A stick direction as one of four screen quadrants (LockOnTarget.DetermineQuadrant).
public enum QUADRANT {
	RIGHT,
	LEFT,
	UP,
	DOWN
}
