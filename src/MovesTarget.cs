/*
 * Particle effect marking the level's target area. refresh, hooked to the frame's onFrameReset,
 * places and sizes it over the target area, or over the frame's middle for an AllTargetArea.
 * Update ties particle gravity, size and lifetime to the squared score fidelity.
 */
using UnityEngine;

public class MovesTarget : MonoBehaviour, IQMTarget {

	private QFrame frame;
	public ParticleSystem particles;
	public float maxGravity = 10;
	public float minGravity = 0.01f;
	public float fidelitySizeModifier = 1;
	public float minSize = 0.1f;
	public float minLifetime = 1;
	public float maxLifetime = 1;

    private QPhysics.TargetArea targetArea;

	void Start()
	{
		particles = GetComponent<ParticleSystem>();
		if(frame == null)
		{
			frame = transform.parent.GetComponent<QFrame>();
		}
		frame.onFrameReset += refresh;

    }
	
	// Update is called once per frame
	void Update () {
		if(particles == null)
		{
			return;
		}
		// Squaring damps low values, e.g. a score fidelity of 0.5 gives 0.25; gravity stays
		// negative and grows stronger with fid.
		float fid = Mathf.Pow((float) QuantumMoves.Frame.GetScoreFidelity(), 2);
		particles.gravityModifier = -fid * maxGravity - minGravity;
        particles.startSize = (minSize + fid * fid * fidelitySizeModifier) * (1 + transform.localScale.x)/2f;
		particles.startLifetime = minLifetime + fid * maxLifetime;
	}

	public void refresh()
	{
		if(particles == null)
		{
			particles = GetComponent<ParticleSystem>();
		}
		if(frame == null)
		{
			frame = transform.parent.GetComponent<QFrame>();
		}
		if(frame.getTargetAreaPhysics() is QPhysics.AllTargetArea)
		{
			gameObject.SetActive(true);
			transform.localPosition = 0.5f * Vector3.one;
			transform.localScale = Vector3.one;
		}
		else
		{
			gameObject.SetActive(true);
			Vector3 pos = frame.getTargetArea(0).center;
			pos.z = transform.position.z;
			transform.position = pos;
			pos = transform.localPosition;
			pos.y = 0.5f;
			transform.localPosition = pos;
			// Width comes from the target area's local size, height is fixed at 1 and the current
			// z scale is added to the size's z.
			Vector3 scale = ((Vector3)frame.getTargetArea(QFrame.LOCAL).size) + transform.localScale.z * Vector3.forward;
			scale.y = 1;
			transform.localScale = scale;
		}
        // Particles are cleared only when the physics target area differs from the one seen at the
        // last refresh.
        if(particles != null && targetArea != null && targetArea != frame.getTargetAreaPhysics()){
            particles.Clear();
		}
        targetArea = frame.getTargetAreaPhysics();
	}
}
