/*
 * Builds a 2D pathfinding map on the XY plane from serialized polygon data. At Awake, each
 * polygon's mesh becomes a child GameObject with a MeshCollider and an id equal to its list index,
 * and the map starts deactivated. Positions are found by casting a ray along +Z from z = -1
 * against the pathfinding layer. A point that just misses a polygon is projected onto that
 * polygon's boundary, and the edge it lands on is then left out of the crossing tests.
 * GetPathFinder copies the polygon's visibility graph, adds start and target vertices linked to
 * the vertices they can see, and hands the result to a PolygonalMapXYPathFinder.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.AI{

	public class PolygonalMapXYData : ScriptableObject{

		/// <summary>
		/// One entry per walkable polygon; the index in this list is the component id that
		/// PolygonalMapXY gives to the collider built from it.
		/// </summary>
		[SerializeField] List<PolygonalMapXYPolygonData> polygons;

		public List<PolygonalMapXYPolygonData> Polygons{
			get{
				return polygons;
			}
		}
	}

	[System.Serializable]
	public class PolygonalMapXYPolygonData{
		[SerializeField] Mesh mesh;
		[SerializeField] VisibilityGraph visibilityGraph;
		/// <summary>
		/// The boundary as a list of chains; both IntersectsBoundary overloads test a segment
		/// against each chain in turn and stop at the first hit.
		/// </summary>
		[SerializeField] List<PolygonalChain2> boundary;

		public PolygonalMapXYPolygonData(Mesh mesh, VisibilityGraph visibilityGraph, List<PolygonalChain2> boundary){
			this.mesh = mesh;
			this.visibilityGraph = visibilityGraph;
			this.boundary = boundary;
		}

		public Mesh Mesh{
			get{
				return mesh;
			}
		}

		/// <summary>
		/// Returns true as soon as any chain intersects segment v–w, and false when there are no
		/// chains.
		/// </summary>
		public bool IntersectsBoundary(Vector2 v, Vector2 w){
			for(int i = 0; i < boundary.Count; ++i){
				if(PolygonTools.IntersectsChain(boundary[i].Points.ToArray(), v, w))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Same test, but excludedEdges is passed on to PolygonTools.IntersectsChain; callers fill
		/// it with the boundary edges that snapped endpoints were projected onto.
		/// </summary>
		public bool IntersectsBoundary(Vector2 v, Vector2 w, List<LineSegment2> excludedEdges){
			for(int i = 0; i < boundary.Count; ++i){
				if(PolygonTools.IntersectsChain(boundary[i].Points.ToArray(), v, w, excludedEdges))
					return true;
			}

			return false;
		}

		public VisibilityGraph VisibilityGraph{
			get{
				return visibilityGraph;
			}
		}

		public List<PolygonalChain2> Boundary{
			get{
				return boundary;
			}
		}
	}
	
	
	/// <summary>
	/// Implements PathfindingMap as a PolygonalMap
	/// </summary>
	public class PolygonalMapXY : PathfindingMap, CBComponent<PathfindingSystem>{

		[SerializeField] PolygonalMapXYData mapData;
		[Header("Runtime Data")]
		[SerializeField] [ReadOnly] List<PathfindingMapComponent> componentList;
		
		/// <summary>
		/// Static, so every PolygonalMapXY shares one system reference; it supplies the layer used
		/// both for the colliders and for every raycast.
		/// </summary>
		static PathfindingSystem pathfindingSystem;
		
		public void RegisterSystem(PathfindingSystem pathfindingSystem){
			PolygonalMapXY.pathfindingSystem = pathfindingSystem;
		}

		/// <summary>
		/// Registers the system only if none is set yet, then creates one collider child per
		/// polygon and deactivates them, so the map takes no raycasts until ActivateMap is called.
		/// </summary>
		void Awake(){
			if(pathfindingSystem == null)
				RegisterSystem(SystemManager.GetSystem<PathfindingSystem>());

			componentList = new List<PathfindingMapComponent>();

			for(int i = 0; i < mapData.Polygons.Count; ++i){
				componentList.Add(createComponent(i, mapData.Polygons[i].Mesh));
			}

			DeactivateMap();
		}

		public override void ActivateMap(){
			foreach(PathfindingMapComponent component in componentList){
				component.gameObject.SetActive(true);
			}
		}

		public override void DeactivateMap(){
			foreach(PathfindingMapComponent component in componentList){
				component.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Private form of GetMapCoordinate that also returns, through segment, the boundary edge a
		/// projected point landed on; segment stays null when the direct ray hits or nothing is
		/// hit.
		/// </summary>
		PathfindingMapCoordinate getMapCoordinate(Vector3 dest, out LineSegment2 segment){
            // The ray starts at z = -1 and points along +Z, so map meshes must lie in front of
            // that plane within 1000 units to be found.
            dest.z = -1;
			RaycastHit hit;
			Ray ray = new Ray(dest, Vector3.forward);
			segment = null;

			if(Physics.Raycast(ray, out hit, 1000.0f, pathfindingSystem.PathFindingLayer.LayerMaskValue)){
				PathfindingMapComponent c = hit.collider.gameObject.GetComponent<PathfindingMapComponent>();
				if(c != null){
					return new PathfindingMapCoordinate(hit.point, c.Id);
				}
			}

			// A direct miss but a hit with a 0.01-radius sphere means the point is just off a
			// polygon edge, so it is snapped onto that polygon's boundary; a point 0.005 outside
			// an edge is caught this way.
			if(Physics.SphereCast(ray, 0.01f, out hit, 1000.0f, pathfindingSystem.PathFindingLayer.LayerMaskValue)){
				PathfindingMapComponent c = hit.collider.gameObject.GetComponent<PathfindingMapComponent>();
				if(c != null){
					Vector2 p = PolygonTools.ProjectToBoundary(mapData.Polygons[c.Id].Boundary, hit.point, out segment);
					return new PathfindingMapCoordinate(p, c.Id);
				}
			}
				
			// Nothing on the layer was hit, so the coordinate is built from the position alone,
			// with no component id taken from the map.
			return new PathfindingMapCoordinate(dest);
		}

		/// <summary>
		/// Same lookup as getMapCoordinate, with the boundary edge discarded.
		/// </summary>
		public override PathfindingMapCoordinate GetMapCoordinate(Vector3 dest){
            dest.z = -1;
			RaycastHit hit;
			Ray ray = new Ray(dest, Vector3.forward);
			if(Physics.Raycast(ray, out hit, 1000.0f, pathfindingSystem.PathFindingLayer.LayerMaskValue)){
				PathfindingMapComponent c = hit.collider.gameObject.GetComponent<PathfindingMapComponent>();

				if(c != null){
					return new PathfindingMapCoordinate(hit.point, c.Id);
				}
			}

			if(Physics.SphereCast(ray, 0.01f, out hit, 1000.0f, pathfindingSystem.PathFindingLayer.LayerMaskValue)){
				PathfindingMapComponent c = hit.collider.gameObject.GetComponent<PathfindingMapComponent>();
				if(c != null){
					LineSegment2 segment;
					Vector2 p = PolygonTools.ProjectToBoundary(mapData.Polygons[c.Id].Boundary, hit.point, out segment);
					return new PathfindingMapCoordinate(p, c.Id);
				}
			}
				
			return new PathfindingMapCoordinate(dest);
		}

		/// <summary>
		/// Samples the point origin + dir with z forced to -1. If it lies on the origin's polygon
		/// it is returned; otherwise origin + dir is projected onto the origin polygon's boundary,
		/// so the result stays in the origin's component.
		/// </summary>
		public override PathfindingMapCoordinate GetClosestMapCoordinateAlongDirection(PathfindingMapCoordinate origin, Vector3 dir){			
			RaycastHit hit;
			Vector3 d = new Vector3(origin.Pos.x + dir.x, origin.Pos.y + dir.y, -1.0f);
			Ray ray = new Ray(d, Vector3.forward);
            
			// Filled only on a hit; on a miss it keeps its default values.
			PathfindingMapCoordinate coord = new PathfindingMapCoordinate();

			if(Physics.Raycast(ray, out hit, 1000.0f, pathfindingSystem.PathFindingLayer.LayerMaskValue)){
				PathfindingMapComponent c = hit.collider.gameObject.GetComponent<PathfindingMapComponent>();

				if(c != null){
					coord.Pos = hit.point;
					coord.ComponentId = c.Id;
				}
			}

			if(coord.ComponentId == origin.ComponentId){
				return coord;
			}	
						
			Vector2 p = new Vector2();
			LineSegment2 segment = new LineSegment2();
			
			p = PolygonTools.ProjectToBoundary(mapData.Polygons[origin.ComponentId].Boundary, origin.Pos + dir, out segment);
           
			coord.Pos = p;
			coord.ComponentId = origin.ComponentId;

			return coord;
		}

		/// <summary>
		/// Returns dest unchanged if it is on the origin's component; otherwise dest.Pos is
		/// projected onto the origin polygon's boundary, giving a target in the origin's component.
		/// </summary>
		public override PathfindingMapCoordinate GetClosestMapCoordinate(PathfindingMapCoordinate origin, PathfindingMapCoordinate dest){
			
			if(dest.ComponentId == origin.ComponentId){
				return dest;
			}

			LineSegment2 segment;
			Vector2 p = PolygonTools.ProjectToBoundary(mapData.Polygons[origin.ComponentId].Boundary, dest.Pos, out segment);
			PathfindingMapCoordinate closestCoord = new PathfindingMapCoordinate(p, origin.ComponentId);

			return closestCoord;
		}

		/// <summary>
		/// True only when a direct ray at pos hits the collider whose id is componentId, and pos.z
		/// is ignored. Points just off an edge, which only the sphere cast would catch, count as
		/// outside.
		/// </summary>
		public bool ContainsPosition(int componentId, Vector3 pos){
			RaycastHit hit;
            pos.z = -1;
			Ray ray = new Ray(pos, Vector3.forward);
			if(Physics.Raycast(ray, out hit, 1000.0f,  pathfindingSystem.PathFindingLayer.LayerMaskValue)){
				PathfindingMapComponent comp = hit.collider.gameObject.GetComponent<PathfindingMapComponent>();
				if(comp != null){
					return comp.Id == componentId;
				}
			}
			return false;
		}

		public bool ContainsPosition(PathfindingMapCoordinate coord){
			return ContainsPosition(coord.ComponentId, coord.Pos);
		}
	
		/// <summary>
		/// Different components never see each other. An endpoint that is not inside its polygon is
		/// first snapped to the boundary, and the edge it lands on is left out of the crossing
		/// test.
		/// </summary>
		public override bool IsInLineOfSight(PathfindingMapCoordinate origin, PathfindingMapCoordinate dest){
			if(dest.ComponentId != origin.ComponentId)
				return false;

			PathfindingMapCoordinate origin_coord = origin, dest_coord = dest;
			LineSegment2 newOriginSegment = null, newDestSegment = null;
			List<LineSegment2> excludedEdges = new List<LineSegment2>();

			if(!ContainsPosition(origin)){
				newOriginSegment = null;
				origin_coord = getMapCoordinate(origin.Pos, out newOriginSegment);
				if(newOriginSegment != null)
					excludedEdges.Add(newOriginSegment);
			}

			if(!ContainsPosition(dest)){
				newDestSegment = null;
				dest_coord = getMapCoordinate(dest.Pos, out newDestSegment);
				if(newDestSegment != null)
					excludedEdges.Add(newDestSegment);
			}
			
			return isInLineOfSight(origin.ComponentId, origin_coord.Pos, dest_coord.Pos, excludedEdges);
		}

		/// <summary>
		/// Crossing no edge is not enough: a segment between two vertices of a concave notch
		/// crosses no edge yet runs outside. So the midpoint must also lie on the polygon; for p =
		/// (0,0) and q = (4,2) the point (2,1) is checked.
		/// </summary>
		bool isInLineOfSight(int componentId, Vector3 p, Vector3 q){
			if(mapData.Polygons[componentId].IntersectsBoundary(p,q))
				return false;

			return ContainsPosition(componentId, (p+q)/2.0f);
		}

		/// <summary>
		/// The overload the callers above use; it is identical apart from the excluded edges.
		/// </summary>
		bool isInLineOfSight(int componentId, Vector3 p, Vector3 q, List<LineSegment2> excludedEdges){
			if(mapData.Polygons[componentId].IntersectsBoundary(p, q, excludedEdges))
				return false;

			return ContainsPosition(componentId, (p+q)/2.0f);
		}		

		/// <summary>
		/// Returns the graph vertices that coord can see. An off-polygon coord is snapped to the
		/// boundary first. A vertex lying on the edge it was snapped to is accepted without a sight
		/// test, since the two share that edge.
		/// </summary>
		List<int> reachableGraphVertices(PathfindingMapCoordinate coord, List<int> vertices, Dictionary<int, Vector3> positionsDict){
			List<int> lineOfSightVertices = new List<int>();
			
			PathfindingMapCoordinate origin_coord = coord;
			LineSegment2 newOriginSegment = null;
			List<LineSegment2> excludedEdges = new List<LineSegment2>();

			if(!ContainsPosition(coord.ComponentId, coord.Pos)){
				newOriginSegment = null;
				origin_coord = getMapCoordinate(coord.Pos, out newOriginSegment);
				if(newOriginSegment != null)
					excludedEdges.Add(newOriginSegment);
			}

			foreach(int v in vertices){
				if(!PolygonTools.SegmentListContainsPoint(positionsDict[v], excludedEdges)){
					if(isInLineOfSight(origin_coord.ComponentId, origin_coord.Pos, positionsDict[v], excludedEdges)){
						lineOfSightVertices.Add(v);
					}
				}
				else{
					lineOfSightVertices.Add(v);
				}
			}
			
			return lineOfSightVertices;
		}

		/// <summary>
		/// Builds a per-query graph. Positions come from the polygon mesh and adjacency is copied
		/// from the stored visibility graph. Start and target use negative ids, so they cannot
		/// clash with mesh indices. Returns null when the endpoints are in different components or
		/// either endpoint sees no vertex.
		/// </summary>
		public override PathFinder GetPathFinder(PathfindingMapCoordinate origin, PathfindingMapCoordinate dest){
			if(dest.ComponentId != origin.ComponentId)
				return null;

			PolygonalMapXYPolygonData polygon = mapData.Polygons[origin.ComponentId];

			VisibilityGraph visGraph = polygon.VisibilityGraph;

			Dictionary<int, List<int> > adjacencyDict = new Dictionary<int, List<int> >();
			Dictionary<int, Vector3 > positionsDict = new Dictionary<int, Vector3 >();

			//Add the origin and destination coordinates as graph vertices.
			positionsDict.Add(PolygonalMapXYPathFinder.START_INDEX, origin.Pos);
			positionsDict.Add(PolygonalMapXYPathFinder.TARGET_INDEX, dest.Pos);

			foreach(int vertexIndex in visGraph.Vertices){
				positionsDict.Add(vertexIndex, polygon.Mesh.vertices[vertexIndex]);
			}
			
			//Adjacency dictionary for original polygon points
			foreach(int v in visGraph.Vertices){
				adjacencyDict.Add(v, new List<int>());
				foreach(int w in visGraph.Vertices){
					if(v != w && polygon.VisibilityGraph.Adjacent(v,w)){
						adjacencyDict[v].Add(w);
					}
				}
			}
						
			//Update visibility graph with the new coordinates.
			adjacencyDict.Add(PolygonalMapXYPathFinder.START_INDEX, new List<int>());
			adjacencyDict.Add(PolygonalMapXYPathFinder.TARGET_INDEX, new List<int>());
            
			// Links are added in both directions on the copied lists, so the stored visibility
			// graph is left untouched.
			foreach(int v in reachableGraphVertices(origin, visGraph.Vertices, positionsDict)){
				adjacencyDict[PolygonalMapXYPathFinder.START_INDEX].Add(v);
				adjacencyDict[v].Add(PolygonalMapXYPathFinder.START_INDEX);
			}

			foreach(int v in reachableGraphVertices(dest, visGraph.Vertices, positionsDict)){
				adjacencyDict[PolygonalMapXYPathFinder.TARGET_INDEX].Add(v);
				adjacencyDict[v].Add(PolygonalMapXYPathFinder.TARGET_INDEX);
			}
			
			// No direct start-to-target edge is ever added, so even two points in plain sight of
			// each other need a path through at least one graph vertex.
			if(adjacencyDict[PolygonalMapXYPathFinder.TARGET_INDEX].Count == 0 || adjacencyDict[PolygonalMapXYPathFinder.START_INDEX].Count == 0)
				return null;
            
			return new PolygonalMapXYPathFinder(visGraph, positionsDict, adjacencyDict);
		}
		/// <summary>
		/// Each child is named by its id and put on the pathfinding layer so the raycasts above
		/// find it. It is parented under the map and kept in componentList for ActivateMap and
		/// DeactivateMap.
		/// </summary>
		PathfindingMapComponent createComponent(int id, Mesh mesh){
			GameObject compGO = new GameObject("Polygon "+ id);
            compGO.layer = pathfindingSystem.PathFindingLayer.LayerValue;
            compGO.transform.parent = this.transform;
			PathfindingMapComponent comp = compGO.AddComponent<PathfindingMapComponent>();
			comp.Id = id;
			MeshCollider collider = compGO.AddComponent<MeshCollider>();
			collider.sharedMesh = mesh;
			return comp;
		}
	}
}
