namespace AnimationOrTween
{
/// <summary>
/// Animation direction in relation to the current state.
/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and +1 around Toggle at zero, which is also the default.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

/// <summary>
/// Action to perform when the object gets disabled.
/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs line up with Direction: -1 pairs with Reverse and +1 with Forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

/// <summary>
/// Action to perform when the object gets enabled.
/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
