/*
 * Builds a chain of physics links from a prefab, each hinged to a neighbour by a HingeJoint2D,
 * either as a closed belt around two circles or as a rope between two connectors. BuildBelt and
 * BuildRope lay the links with BuildHalfCircle, BuildLine and ConnectChains, then
 * InitializeLineRenderer orders them and hands them to a ConnectionRenderer. The update methods
 * redraw through those renderers, SplitRenderer redraws in pieces once links break, and Destroy
 * removes links and renderers. Edit mode joins ends directly and keeps bodies static; play mode
 * fills straight runs with links and makes bodies dynamic.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class PhysicConnection
{
	private GameObject _chainPerfab;

	private GameObject _firstCircle;

	private GameObject _secondCircle;

	private GameObject _container;

	private Material _chainMaterial;

	private Material _shadowMaterial;

	private float _width;

	/// <summary>
	/// Links in build order, except that a belt is reordered into joint order by
	/// InitializeLineRenderer; SplitRenderer cuts runs in this order.
	/// </summary>
	private List<Transform> _chains;

	private List<ConnectionRenderer> _renderers;

	private bool _isBelt;

	private float _distanceBeetwenChains = 0.4f;

	private float beltStretch = 0.8f;
	public PhysicConnection(GameObject chainPerfab, GameObject container, float distanceBeetwenChains, Material chainMaterial, Material shadowMaterial, float width)
	{
		_renderers = new List<ConnectionRenderer>();
		_chainPerfab = chainPerfab;
		_container = container;
		_chainMaterial = chainMaterial;
		_shadowMaterial = shadowMaterial;
		_distanceBeetwenChains = distanceBeetwenChains;
		_width = width;
		_chains = new List<Transform>();
	}

	/// <summary>
	/// Only acts when links exist; clearing the circles makes CirclesLookAt do nothing until the
	/// next belt build.
	/// </summary>
	public void Destroy()
	{
		if (_chains.Count > 0)
		{
			for (int i = 0; i < _chains.Count; i++)
			{
				Object.Destroy(_chains[i].gameObject);
			}
			_chains = new List<Transform>();
			foreach (ConnectionRenderer renderer in _renderers)
			{
				renderer.Destroy();
			}
			_renderers.Clear();
			_firstCircle = null;
			_secondCircle = null;
		}
	}

	/// <summary>
	/// Lays a half circle of links on each circle, covering opposite halves, then closes the loop
	/// between their ends. The joints then form one cycle round the belt, which
	/// InitializeLineRenderer follows to order the links.
	/// </summary>
	public void BuildBelt(bool isEditMode, GameObject firstCircle, GameObject secondCircle)
	{
		_isBelt = true;
		_chains = new List<Transform>();
		_firstCircle = firstCircle;
		_secondCircle = secondCircle;
		CirclesLookAt();
		int multiplier = 1;
		// Vector3.Angle gives unsigned degrees; the factor turns them into radians for
		// BuildHalfCircle, and the multiplier flips the sign when the first circle lies to the
		// right, as in CirclesLookAt.
		float angle = 0.017453292f * Vector3.Angle(Vector3.up, _firstCircle.transform.position - _secondCircle.transform.position);
		if (_firstCircle.transform.position.x > _secondCircle.transform.position.x)
		{
			multiplier = -1;
		}
		if (!isEditMode)
		{
			GameObject[] firstLastChains = BuildHalfCircle(angle * multiplier, _firstCircle.GetComponent<CircleCollider2D>().radius * _firstCircle.transform.lossyScale.x, _firstCircle.transform.position, _firstCircle.transform);
			GameObject[] lastLastChains = BuildHalfCircle((Mathf.PI + angle) * multiplier, _secondCircle.GetComponent<CircleCollider2D>().radius * _secondCircle.transform.lossyScale.y, _secondCircle.transform.position, _secondCircle.transform);
			// Each straight run goes from one half circle's last link to the other's first, so the
			// joints continue round the whole loop.
			BuildLine(firstLastChains[1], lastLastChains[0]);
			BuildLine(lastLastChains[1], firstLastChains[0]);
		}
		else
		{
			GameObject[] firstLastChains = BuildHalfCircle(angle * multiplier, _firstCircle.GetComponent<CircleCollider2D>().radius * _firstCircle.transform.lossyScale.x, _firstCircle.transform.position, _firstCircle.transform);
			GameObject[] lastLastChains = BuildHalfCircle((Mathf.PI + angle) * multiplier, _secondCircle.GetComponent<CircleCollider2D>().radius * _secondCircle.transform.lossyScale.y, _secondCircle.transform.position, _secondCircle.transform);
			// Edit mode closes each gap with a single joint instead of a straight run.
			ConnectChains(firstLastChains[0], lastLastChains[1]);
			ConnectChains(lastLastChains[0], firstLastChains[1]);
		}
		InitializeLineRenderer(isEditMode, true);
		if (!isEditMode)
		{
			foreach (HingeJoint2D hingeJoint in _container.GetComponentsInChildren<HingeJoint2D>())
			{
				// Roller-tagged bodies keep their body type; every other jointed body under the
				// container becomes dynamic.
				if (hingeJoint.tag != "roller")
				{
					hingeJoint.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
				}
			}
		}
	}

	/// <summary>
	/// Places a static end link at each connector, hinged to its body. Play mode parents both to
	/// the container and fills the gap with a straight run; edit mode parents each to its connector
	/// and joins them directly. The list is not reordered, so it runs from first end to second.
	/// </summary>
	public void BuildRope(bool isEditMode, GameObject firstConnector, GameObject secondConnector)
	{
		_chains = new List<Transform>();
		GameObject firstChain = Object.Instantiate(_chainPerfab, firstConnector.transform.position, Quaternion.identity);
		firstChain.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		GameObject secondChain = Object.Instantiate(_chainPerfab, secondConnector.transform.position, Quaternion.identity);
		secondChain.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		secondChain.AddComponent<HingeJoint2D>().connectedBody = secondConnector.GetComponent<Rigidbody2D>();
		CalculateAnchor(secondChain, secondConnector);
		firstChain.GetComponent<HingeJoint2D>().connectedBody = firstConnector.GetComponent<Rigidbody2D>();
		CalculateAnchor(firstChain, firstConnector);
		firstChain.GetComponent<Collider2D>().enabled = false;
		_chains.Add(firstChain.transform);
		if (!isEditMode)
		{
			firstChain.transform.parent = _container.transform;
			secondChain.transform.parent = _container.transform;
			BuildLine(firstChain, secondChain);
			// This is the last straight link, or the first end link when the ends were too close
			// for any; it gets an extra joint to the second end link, anchored as in
			// CalculateAnchor.
			GameObject lastChain = _chains.Last().gameObject;
			HingeJoint2D hingeJoint = lastChain.AddComponent<HingeJoint2D>();
			hingeJoint.connectedBody = secondChain.GetComponent<Rigidbody2D>();
			float connection1Distance = Vector2.Distance(lastChain.transform.position, secondChain.transform.position);
			Vector3 middleAchorWorld = lastChain.transform.position + (secondChain.transform.position - lastChain.transform.position).normalized * connection1Distance;
			hingeJoint.anchor = lastChain.transform.InverseTransformPoint(middleAchorWorld);
			hingeJoint.connectedAnchor = secondChain.transform.InverseTransformPoint(middleAchorWorld);
			_chains.Add(secondChain.transform);
			InitializeLineRenderer(isEditMode, false);
		}
		else
		{
			firstChain.transform.parent = firstConnector.transform;
			secondChain.transform.parent = secondConnector.transform;
			ConnectChains(firstChain, secondChain);
			_chains.Add(secondChain.transform);
			InitializeLineRenderer(isEditMode, false);
		}
		if (!isEditMode)
		{
			foreach (HingeJoint2D hingeJoint in _container.GetComponentsInChildren<HingeJoint2D>())
			{
				hingeJoint.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			}
		}
	}

	/// <summary>
	/// Sweeps half a turn from startAngle in 0.01 radian steps, adding a link only where the point
	/// is more than the spacing from the previous link and hinging each to the one before; returns
	/// the first and last links. Example: radius 1, spacing 0.4 give a link about every 0.41
	/// radians, eight in all.
	/// </summary>
	private GameObject[] BuildHalfCircle(float startAngle, float radius, Vector3 center, Transform parent)
	{
		GameObject[] chains = new GameObject[2];
		GameObject lastChain = null;
		float angle = startAngle;
		int chainCount = 0;
		while (angle < Mathf.PI + startAngle)
		{
			chainCount++;
			Vector3 worldPosition = new Vector3(center.x + Mathf.Cos(angle) * radius, center.y + Mathf.Sin(angle) * radius, 0f);
			if (lastChain == null)
			{
				chains[0] = (lastChain = Object.Instantiate(_chainPerfab, worldPosition, Quaternion.identity));
				_chains.Add(lastChain.transform);
			}
			else if (Vector2.Distance(lastChain.transform.position, worldPosition) > _distanceBeetwenChains)
			{
				GameObject currentHingeJointChain = Object.Instantiate(_chainPerfab, worldPosition, Quaternion.identity);
				ConnectChains(currentHingeJointChain, lastChain);
				lastChain = currentHingeJointChain;
				_chains.Add(lastChain.transform);
			}
			lastChain.transform.parent = parent;
			lastChain.name = "CircleChain" + chainCount;
			angle += 0.01f;
		}
		chains[1] = lastChain;
		return chains;
	}

	/// <summary>
	/// Places links one spacing apart from firstChain toward lastChain, each hinged to the one
	/// before. Example: distance 2.0 and spacing 0.4 give 5 steps and 4 links, LineChain2 to
	/// LineChain5; under 1.5 spacings no link is made.
	/// </summary>
	private void BuildLine(GameObject firstChain, GameObject lastChain)
	{
		float distance = Vector2.Distance(firstChain.transform.position, lastChain.transform.position);
		int steps = Mathf.RoundToInt(Vector2.Distance(firstChain.transform.position, lastChain.transform.position) / _distanceBeetwenChains);
		float _throttle = distance / steps;
		GameObject lastLineChain = null;
		int chainCount = 1;
		while (chainCount < steps)
		{
			chainCount++;
			if (lastLineChain == null)
			{
				Vector2 worldPosition = Vector2.MoveTowards(firstChain.transform.position, lastChain.transform.position, _distanceBeetwenChains);
				lastLineChain = Object.Instantiate(_chainPerfab, new Vector3(worldPosition.x, worldPosition.y, 0f), Quaternion.identity);
				ConnectChains(lastLineChain, firstChain);
			}
			else
			{
				Vector2 worldPosition = Vector2.MoveTowards(lastLineChain.transform.position, lastChain.transform.position, _distanceBeetwenChains);
				GameObject currentHingeJointChain = Object.Instantiate(_chainPerfab, worldPosition, Quaternion.identity);
				ConnectChains(currentHingeJointChain, lastLineChain);
				lastLineChain = currentHingeJointChain;
			}
			_chains.Add(lastLineChain.transform);
			lastLineChain.transform.parent = _container.transform;
			lastLineChain.name = "LineChain" + chainCount;
		}
		// Closes the run: lastChain's own joint points back to the final link (the first chain when
		// the ends are too close for one), keeping every joint facing the same way round.
		ConnectChains(lastChain, lastLineChain ?? firstChain);
	}

	/// <summary>
	/// For a belt, follows each joint's connected body from the first link until it returns to the
	/// start, so the list is in joint order with the start at both ends, closing the drawn loop;
	/// this needs the joints to form one cycle. Visited bodies become static in edit mode, dynamic
	/// otherwise.
	/// </summary>
	private void InitializeLineRenderer(bool isEditMode, bool sortChains)
	{
		if (sortChains)
		{
			List<Transform> chainList = new List<Transform>();
			HingeJoint2D hingeJoint = _chains[0].GetComponentInChildren<HingeJoint2D>();
			int startObjectId = hingeJoint.gameObject.GetInstanceID();
			chainList.Add(hingeJoint.transform);
			while (true)
			{
				Rigidbody2D connectedBody = hingeJoint.connectedBody;
				chainList.Add(connectedBody.transform);
				hingeJoint = connectedBody.GetComponent<HingeJoint2D>();
				connectedBody.GetComponent<Rigidbody2D>().bodyType = ((!isEditMode) ? RigidbodyType2D.Dynamic : RigidbodyType2D.Static);
				if (connectedBody.gameObject.GetInstanceID() == startObjectId)
				{
					break;
				}
			}
			_chains = chainList;
		}
		int chainNumber = 0;
		foreach (Transform chain in _chains)
		{
			if (chain.GetComponent<Breakable>())
			{
				// Links near the ends can't break: with 10 links, indices 0, 1, 2, 8 and 9 are
				// disabled.
				if (chainNumber < 3 || chainNumber > _chains.Count - 3)
				{
					chain.GetComponent<Breakable>().enabled = false;
				}
				chain.GetComponent<Breakable>().Connection = this;
			}
			chainNumber++;
		}
		ConnectionRenderer renderer = new ConnectionRenderer(_container, _chains, _chainMaterial, _shadowMaterial, _width, isEditMode);
		_renderers.Add(renderer);
	}

	/// <summary>
	/// Replaces the renderers with one per run of links split at Broken links. A belt ends a run
	/// with the broken link, a rope starts the next with it: A, broken B, C give [A, B] and [C] for
	/// a belt, [A] and [B, C] for a rope. The last run is added even when empty.
	/// </summary>
	public void SplitRenderer()
	{
		foreach (ConnectionRenderer renderer in _renderers)
		{
			renderer.Destroy();
		}
		_renderers.Clear();
		List<Transform> subsetOfChains = new List<Transform>();
		foreach (Transform chain in _chains)
		{
			if (_isBelt)
			{
				subsetOfChains.Add(chain);
			}
			if (chain.GetComponent<Breakable>() != null && chain.GetComponent<Breakable>().Broken)
			{
				ConnectionRenderer renderer = new ConnectionRenderer(_container, subsetOfChains, _chainMaterial, _shadowMaterial, _width, false);
				_renderers.Add(renderer);
				subsetOfChains = new List<Transform>();
			}
			if (!_isBelt)
			{
				subsetOfChains.Add(chain);
			}
		}
		_renderers.Add(new ConnectionRenderer(_container, subsetOfChains, _chainMaterial, _shadowMaterial, _width, false));
		subsetOfChains = new List<Transform>();
	}

	public void UpdateBelt(bool isEditMode)
	{
		if (isEditMode)
		{
			// Re-aiming each update keeps moved circles turned toward each other in edit mode.
			CirclesLookAt();
		}
		UpdateLineRenderer();
	}

	public void UpdateRope()
	{
		UpdateLineRenderer();
	}

	public void UpdateLineRenderer()
	{
		foreach (ConnectionRenderer renderer in _renderers)
		{
			renderer.Update();
		}
	}

	/// <summary>
	/// Turns both circles so their local up points from the second toward the first. Example: first
	/// at (1, 0), second at (0, 0) gives 90 degrees, negated to -90 because the first lies right,
	/// turning up onto +x.
	/// </summary>
	private void CirclesLookAt()
	{
		if (_firstCircle != null && _secondCircle != null)
		{
			float angle = Vector3.Angle(Vector3.up, _firstCircle.transform.position - _secondCircle.transform.position);
			if (_firstCircle.transform.position.x > _secondCircle.transform.position.x)
			{
				angle = 0f - angle;
			}
			_firstCircle.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
			_secondCircle.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}

	private void ConnectChains(GameObject firstChain, GameObject secondChain)
	{
		HingeJoint2D hingeJoint = firstChain.GetComponent<HingeJoint2D>();
		hingeJoint.connectedBody = secondChain.GetComponent<Rigidbody2D>();
		CalculateAnchor(firstChain, secondChain);
	}

	/// <summary>
	/// The unit direction is scaled by the full distance, so the point is secondChain's own
	/// position: connectedAnchor becomes secondChain's origin and anchor that position in
	/// firstChain's space. Example: unrotated, unscaled links at (0, 0) and (0.4, 0) give anchor
	/// (0.4, 0) and connectedAnchor (0, 0).
	/// </summary>
	private void CalculateAnchor(GameObject firstChain, GameObject secondChain)
	{
		HingeJoint2D hingeJoint = firstChain.GetComponent<HingeJoint2D>();
		float distanceBetweenChains = Vector2.Distance(firstChain.transform.position, secondChain.transform.position);
		Vector3 middleAchorWorld = firstChain.transform.position + (secondChain.transform.position - firstChain.transform.position).normalized * distanceBetweenChains;
		hingeJoint.anchor = firstChain.transform.InverseTransformPoint(middleAchorWorld);
		hingeJoint.connectedAnchor = secondChain.transform.InverseTransformPoint(middleAchorWorld);
	}
}
