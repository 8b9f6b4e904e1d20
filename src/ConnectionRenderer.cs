/*
 * Draws a chain as two LineRenderers, a main line and a shadow, each on its own new child object
 * of the container. The constructor sets vertex counts and widths and leaves both renderers
 * disabled. Update then copies every chain transform's position into them each frame and enables
 * them after the first pass, so nothing is drawn before positions are set. Destroy removes both
 * child objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Creates line renderer with shadow for specified chain transforms
/// </summary>
public class ConnectionRenderer
{
    private LineRenderer _lineRend;
    private LineRenderer _shadowlineRend;
    private GameObject _rendererContainer;
    private GameObject _shadowRendererContainer;
    private List<Transform> _chains;
    private bool _isEditMode = false;

    public ConnectionRenderer(GameObject container, List<Transform> chains, Material chainMaterial, Material shadowMaterial, float width, bool isEditMode)
    {
        _isEditMode = isEditMode;
        _chains = chains;
        _rendererContainer = new GameObject("Line Renderer");
        _rendererContainer.transform.parent = container.transform;
        _shadowRendererContainer = new GameObject("Shadow Line Renderer");
        _shadowRendererContainer.transform.parent = container.transform;
        // The containers are brand new, so the GetComponent check finds nothing. With no chains,
        // the else branch leaves both renderers null, and the later setup and Update are skipped.
        if (_chains.Count > 0 && !_rendererContainer.GetComponent<LineRenderer>())
        {
            _lineRend = _rendererContainer.AddComponent<LineRenderer>();
            _shadowlineRend = _shadowRendererContainer.AddComponent<LineRenderer>();
            _lineRend.material = chainMaterial;
            _shadowlineRend.material = shadowMaterial;
        }
        else
        {
            _lineRend = _rendererContainer.GetComponent<LineRenderer>();
            _shadowlineRend = _shadowRendererContainer.GetComponent<LineRenderer>();
        }
        if (_lineRend)
        {
            _lineRend.SetVertexCount(_chains.Count);
            if (!isEditMode)
            {
                // In play mode the texture repeats once per link; for example, 10 chains tile it
                // 10 times along the line.
                _lineRend.material.mainTextureScale = new Vector2(_chains.Count, 0.95f);
            }
        }
        if (_lineRend)
        {
            _shadowlineRend.SetVertexCount(_chains.Count);
            // A width of zero or less falls back to the world-space width of the first chain's
            // renderer.
            if (width <= 0)
            {
                width = _chains[0].GetComponent<Renderer>().bounds.size.x;
            }
            _lineRend.SetWidth(width, width);
            _shadowlineRend.SetWidth(width, width);
            _lineRend.enabled = false;
            _shadowlineRend.enabled = false;
        }
    }

    public void Update()
    {
        if (_lineRend != null && _chains != null && _chains.Count > 0)
        {
            if (_isEditMode)
            {
                var first = _chains.First();
                var last = _chains.Last();

                // In edit mode, tiling follows the span from the first link to the last; for
                // example, links 2.5 units apart give 2.5 × 8 = 20 repeats.
                var scale = Mathf.Abs(Vector2.Distance(first.transform.position,
                    last.transform.position));
                _lineRend.material.mainTextureScale = new Vector2( scale * 8, 0.95f);
            }

            for (int i = 0; i < _chains.Count; i++)
            {
                
                // The shadow sits 0.1 right, 0.1 down and 1 further along z than its link.
                _shadowlineRend.SetPosition(i, _chains[i].position + new Vector3(0.1f, -0.1f, 1f));
                _lineRend.SetPosition(i, _chains[i].position);
            }
            if (!_lineRend.enabled)
            {
                _lineRend.enabled = true;
                _shadowlineRend.enabled = true;
            }
        }
    }

    public void Destroy()
    {
        GameObject.Destroy(_rendererContainer);
        GameObject.Destroy(_shadowRendererContainer);
    }
}
