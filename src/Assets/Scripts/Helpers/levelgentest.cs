/*
 * On Space, builds a preview of a random room layout. A random walk on a 100 by 100 grid marks 20
 * cells and links each new cell to the one it was stepped from. Some extra links between
 * neighbours are then added, and cells and links are shown as cubes under this object. Earlier
 * cubes are destroyed first, so each press starts from an empty preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class levelgentest : MonoBehaviour
{
    /// <summary>
    /// A link between two grid cells, stored as cell coordinates.
    /// </summary>
    public class Connection
    {
        public Vector2 A;
        public Vector2 B;

        public Connection(Vector2 _A, Vector2 _B)
        {
            A = _A;
            B = _B;
        }
    }

    private Transform _Transform;

	private void Start () 
    {
	    _Transform = transform;
	}
	
	private void Update () 
    {
        if ((Input.GetKeyDown(KeyCode.Space)))
        {
            // DestroyImmediate lowers childCount right away, so this loop clears every previous
            // cube and then ends.
            while (_Transform.childCount > 0)
            {
                DestroyImmediate(_Transform.GetChild(0).gameObject);
            }

            int LevelArraySize = 100;
            int[,] _LevelArray_Bool = new int[LevelArraySize, LevelArraySize];
            List<Vector2> _LevelArray_List = new List<Vector2>();
            List<Connection> _LevelArray_Connections = new List<Connection>();
            int X = LevelArraySize / 2;
            int Y = LevelArraySize / 2;
            // The walk starts at the grid centre and runs until 20 cells are placed, because
            // failed steps repeat the same i.
            for(int i = 0; i < 20; i++)
            {
                // Once cells exist, 25% of the time the walk jumps to a random placed cell. It
                // also jumps whenever all four neighbours are taken.
                if((Random.value <= 0.25f && _LevelArray_List.Count > 0) || (_LevelArray_Bool[X + 1, Y] != 0 && _LevelArray_Bool[X - 1, Y] != 0 && _LevelArray_Bool[X, Y + 1] != 0 && _LevelArray_Bool[X, Y - 1] != 0))
                {
                    int Change = Random.Range(0, _LevelArray_List.Count);
                    X = (int)_LevelArray_List[Change].x;
                    Y = (int)_LevelArray_List[Change].y;
                }
                int XX = X;
                int YY = Y;

                // 80% of steps are horizontal and 20% are vertical.
                if(Random.value <= 0.8f)
                {
                    if(Random.value <= 0.5f) { X -= 1; } else { X += 1; }
                }
                else
                {
                    if(Random.value <= 0.5f) { Y -= 1; } else { Y += 1; }
                }

                bool Work = true;
                // A step off the grid or onto a taken cell is undone and retried.
                if(X < 0 || X > LevelArraySize - 1) { X = Mathf.Clamp(X, 0, LevelArraySize - 1); Work = false; }
                else if(Y < 0 || Y > LevelArraySize - 1) { Y = Mathf.Clamp(Y, 0, LevelArraySize - 1); Work = false; }
                else if(_LevelArray_Bool[X, Y] != 0)
                {
                    Work = false;
                }
                if(Work)
                {
                    _LevelArray_Bool[X, Y] = 1;
                    _LevelArray_List.Add(new Vector2(X, Y));
                    // The first placed cell gets no link. Each later cell links to the cell it was
                    // stepped from, so every later cell is joined to one placed before it.
                    if (_LevelArray_List.Count > 1)
                    {
                        _LevelArray_Connections.Add(new Connection(new Vector2(X, Y), new Vector2(XX, YY)));
                    }
                }
                if (!Work) { X = XX; Y = YY; i--; }
                
            }
            // For each cell and each direction, there is a 20% chance of linking to an occupied
            // neighbour. Pairs already linked are skipped, and these extra links can form loops.
            for (int i = 0; i < _LevelArray_List.Count; i++)
            {
                if(Random.value < 0.2f)
                {
                    if (_LevelArray_Bool[(int)_LevelArray_List[i].x + 1, (int)_LevelArray_List[i].y] == 1 && !IsConnected(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(1f, 0f), _LevelArray_Connections))
                    {
                        _LevelArray_Connections.Add(new Connection(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(1f, 0f)));
                    }
                }
                if (Random.value < 0.2f)
                {
                    if (_LevelArray_Bool[(int)_LevelArray_List[i].x - 1, (int)_LevelArray_List[i].y] == 1 && !IsConnected(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(-1f, 0f), _LevelArray_Connections))
                    {
                        _LevelArray_Connections.Add(new Connection(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(-1f, 0f)));
                    }
                }
                if (Random.value < 0.2f)
                {
                    if (_LevelArray_Bool[(int)_LevelArray_List[i].x, (int)_LevelArray_List[i].y + 1] == 1 && !IsConnected(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(0f, 1f), _LevelArray_Connections))
                    {
                        _LevelArray_Connections.Add(new Connection(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(0f, 1f)));
                    }
                }
                if (Random.value < 0.2f)
                {
                    if (_LevelArray_Bool[(int)_LevelArray_List[i].x, (int)_LevelArray_List[i].y - 1] == 1 && !IsConnected(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(0f, -1f), _LevelArray_Connections))
                    {
                        _LevelArray_Connections.Add(new Connection(_LevelArray_List[i], _LevelArray_List[i] + new Vector2(0f, -1f)));
                    }
                }
            }

            int BuildX = 0;
            int BuildY = 0;
            // Scans the whole grid row by row. Every occupied cell becomes a 0.6 cube, shifted so
            // the grid centre sits at the origin.
            while(BuildY < LevelArraySize)
            {
                if(_LevelArray_Bool[BuildX, BuildY] == 1)
                {
                    GameObject GO = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    GO.transform.position = new Vector3(BuildX - LevelArraySize * 0.5f, BuildY - LevelArraySize * 0.5f, 0f);
                    GO.transform.localScale = Vector3.one * 0.6f;
                    GO.transform.parent = _Transform;
                }
                BuildX += 1;
                if(BuildX >= LevelArraySize)
                {
                    BuildX = 0;
                    BuildY += 1;
                }

            }

            // Links become smaller cubes at the midpoint of their two cells, using the same shift.
            for (int i = 0; i < _LevelArray_Connections.Count; i++)
            {
                GameObject GO = GameObject.CreatePrimitive(PrimitiveType.Cube);
                GO.transform.position = Vector3.Lerp(_LevelArray_Connections[i].A, _LevelArray_Connections[i].B, 0.5f) - new Vector3(LevelArraySize * 0.5f, LevelArraySize * 0.5f, 0f);
                GO.transform.localScale = Vector3.one * 0.4f;
                GO.transform.parent = _Transform;
                // White minus 40% of white gives 0.6 in every channel, alpha included.
                GO.GetComponent<Renderer>().material.color = Color.white - Color.white * 0.4f;
            }
        }
	}

    /// <summary>
    /// Returns true if a link joins A and B in either order. The loop stops at the first match.
    /// </summary>
    private bool IsConnected(Vector2 A, Vector2 B, List<Connection> _LevelArray_Connections)
    {
        bool Back = false;
        for(int i = 0; i < _LevelArray_Connections.Count && !Back; i++)
        {
            if(_LevelArray_Connections[i].A == A && _LevelArray_Connections[i].B == B) { Back = true; }
            if(_LevelArray_Connections[i].A == B && _LevelArray_Connections[i].B == A) { Back = true; }
        }
        return Back;
    }
}
