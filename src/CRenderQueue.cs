using UnityEngine;

/// <summary>
/// Render queue numbers of the monster shadows: a monster's shadow is raised to the moving queue
/// while it attacks, so it draws over the others, and put back to the origin queue after.
/// </summary>
public class CRenderQueue
{
	private static CRenderQueue instance = null;

	public static CRenderQueue Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CRenderQueue();
			}
			return instance;
		}
	}

	public readonly int MONSTER_ORIGIN_SHADOW_QUEUE = 3000;
	public readonly int MONSTER_MOVING_SHADOW_QUEUE = 3100;

	private CRenderQueue()
	{
	}
}
