/*
 * Serializable data shapes for level content: Entity pairs a 2D position with a type name and an
 * options string, Block pairs a position with an integer type, MyMesh bundles the four arrays that
 * describe a mesh, LevelColor attaches a name to a colour, and PortalsWrapper keeps a list of
 * entities under one field. Each constructor assigns its arguments directly, with no checks, and
 * arrays are stored as passed rather than copied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyFunctions
{
    [System.Serializable]
    public class Entity
    {
        public Vector2 pos;
        public string type;
        public string options;

        public Entity(Vector2 _pos, string _type, string _options)
        {
            pos = _pos;
            type = _type;
            options = _options;
        }
    }

    [System.Serializable]
    public class Block
    {
        public Vector2 pos;
        public int type;

        public Block(Vector2 _pos, int _type)
        {
            pos = _pos;
            type = _type;
        }
    }

    [System.Serializable]
    public class MyMesh
    {
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public int[] triangles;

        public MyMesh(Vector3[] _vertices, Vector3[] _normals, Vector2[] _uv, int[] _triangles)
        {
            vertices = _vertices;
            normals = _normals;
            uv = _uv;
            triangles = _triangles;
        }
    }

    [System.Serializable]
    public class LevelColor
    {
        public string type;
        public Color color;

        public LevelColor(string _type, Color _color)
        {
            type = _type;
            color = _color;
        }
    }

    [System.Serializable]
    public class PortalsWrapper
    {
        public List<Entity> Portals;
    }
}
