// Stand-in for Unity's renderers and Material (not the real engine): nothing is drawn. A renderer keeps its
// materials (Unity's rule: .material/.materials give the renderer its own copies of the shared ones) and its
// bounds, which come from its local bounds (a unit cube unless a host or a test sets them) and its transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] sharedMaterialList = new Material[0];
        private bool materialsCopied;

        public bool enabled { get; set; } = true;

        /// <summary>The mesh's bounds in the object's own space.</summary>
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        /// <summary>The local bounds' corners carried to world space, boxed along the world axes.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                var world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y,
                        (i & 4) == 0 ? local.min.z : local.max.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        public Material sharedMaterial
        {
            get => sharedMaterialList.Length > 0 ? sharedMaterialList[0] : null;
            set
            {
                Material[] list = sharedMaterialList.Length > 0 ? (Material[])sharedMaterialList.Clone() : new Material[1];
                list[0] = value;
                sharedMaterials = list;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])sharedMaterialList.Clone();
            set
            {
                sharedMaterialList = value ?? new Material[0];
                materialsCopied = false;
            }
        }

        /// <summary>This renderer's own first material, copied from the shared one on first use.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterialList.Length == 0) sharedMaterialList = new[] { new Material() };
                CopyMaterials();
                return sharedMaterialList[0];
            }
            set => sharedMaterial = value;
        }

        /// <summary>This renderer's own materials, copied from the shared ones on first use.</summary>
        public Material[] materials
        {
            get
            {
                CopyMaterials();
                return (Material[])sharedMaterialList.Clone();
            }
            set => sharedMaterials = value;
        }

        private void CopyMaterials()
        {
            if (materialsCopied) return;
            for (int i = 0; i < sharedMaterialList.Length; i++)
                if (sharedMaterialList[i] != null) sharedMaterialList[i] = new Material(sharedMaterialList[i]);
            materialsCopied = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
            textureScales = new Dictionary<string, Vector2>(source.textureScales);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale("_MainTex");
            set => SetTextureScale("_MainTex", value);
        }

        public void SetTextureOffset(string name, Vector2 value) => textureOffsets[name] = value;

        public Vector2 GetTextureOffset(string name) => textureOffsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;

        public void SetTextureScale(string name, Vector2 value) => textureScales[name] = value;

        public Vector2 GetTextureScale(string name) => textureScales.TryGetValue(name, out Vector2 v) ? v : Vector2.one;
    }
}
