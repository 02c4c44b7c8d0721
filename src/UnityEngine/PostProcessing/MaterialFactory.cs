using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    // Small material cache system
    // Good enough for our needs, doesn't have good overflow support though
    // (i.e. if you keep creating new materials from shaders you'll leak to hell)
    // Tweak it if you need better support for dynamic materials
    public sealed class MaterialFactory: IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Returns one shared material per shader name and creates it on first request. Throws
        /// ArgumentException when Shader.Find returns null.
        /// </summary>
        public Material Get(string shaderName)
        {
            Material material;

            if (m_Materials.TryGetValue(shaderName, out material))
                return material;

            var shader = Shader.Find(shaderName);

            if (shader == null)
                throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

            // The name keeps only the text after the last slash, so "Hidden/Foo" gives "PostFX -
            // Foo". With no slash, LastIndexOf is -1 and the whole name is kept.
            material = new Material(shader)
            {
                name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                hideFlags = HideFlags.DontSave
            };

            m_Materials.Add(shaderName, material);
            return material;
        }

        /// <summary>
        /// Destroys every cached material and empties the cache, so a later Get builds fresh ones.
        /// </summary>
        public void Dispose()
        {
            foreach (var material in m_Materials)
                GraphicsUtils.Destroy(material.Value);

            m_Materials.Clear();
        }
    }
}
