/*
 * Combines two polygon shapes taken from PolygonCollider2D components, given as world-space point
 * arrays for an upper and a param polygon, into a set of new outlines. When edges cross, each
 * crossing is stored with its position along both outlines. Loops of crossings are then traced by
 * switching between the two outlines: isPositive picks the walk direction, and subList or
 * subListNegative collect the vertices between stops. When nothing crosses, a containment test
 * decides: upper is dropped, returned whole, or joined to the inner param ring by a bridge in
 * concavePolygon. The collider and array overloads all lead to the single-pair overload, with
 * Triangulator and Line2 supplying containment tests, a vertex per edge and segment crossings.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public static class FuncPolyCollPit
{
    /// <summary>
    /// Converts both collider sets to world-space outlines and hands them to the jagged-array
    /// overload.
    /// </summary>
    public static Vector2[][] PolygonLineCollidePolygonLine(PolygonCollider2D[] upperCollider, PolygonCollider2D[] paramCollider)
    {
        return PolygonLineCollidePolygonLine(collidersToPolygon(upperCollider) , collidersToPolygon(paramCollider));
    }

    public static Vector2[][] PolygonLineCollidePolygonLine(PolygonCollider2D upperCollider, PolygonCollider2D paramCollider)
    {
        // Each local point plus the collider offset is mapped through the collider's transform
        // into world space. Unlike collidersToPolygon, this overload has no minimum-point check.
        return PolygonLineCollidePolygonLine(upperCollider.points.Select(point => (Vector2)upperCollider.transform.TransformPoint(upperCollider.offset + point)).ToArray(),
                                             paramCollider.points.Select(point => (Vector2)paramCollider.transform.TransformPoint(paramCollider.offset + point)).ToArray());
    }

    /// <summary>
    /// Builds one world-space outline per collider, in collider order.
    /// </summary>
    public static Vector2[][] collidersToPolygon(PolygonCollider2D[] colliders)
    {
        List<Vector2[]> collpoints = new List<Vector2[]>();
        foreach (PolygonCollider2D coll in colliders)
        {
            // A collider with fewer than three points encloses no area and is left out, so the
            // result can be shorter than the input.
            if (coll.points.Length < 3) continue;
            collpoints.Add(coll.points.Select(point => (Vector2)coll.transform.TransformPoint(coll.offset + point)).ToArray());
        }

        return collpoints.ToArray();
    }

    public static Vector2[][] PolygonLineCollidePolygonLine(Vector2[][] upperPoints, Vector2[][] paramPoints)
    {
        // With no param outlines the loop never runs, and the upper outlines come back as given.
        Vector2[][] result = upperPoints;
        foreach (Vector2[] parampoint in paramPoints)
        {
            // Each param outline is tested against the full, unchanged set of upper outlines, not
            // against the previous result.
            Vector2[][] intersec = PolygonLineCollidePolygonLine(upperPoints, parampoint);
            if (intersec.Length > 0)
            {
                // The first param outline that yields any pieces decides the result, and later
                // param outlines are not applied.
                return intersec;
            }
            // Only reached when intersec is empty, so a non-empty param set that yields no pieces
            // ends with an empty array.
            result = intersec;
        }
        return result;
    }

    /// <summary>
    /// Collects the pieces from every upper outline against one param outline into a single flat
    /// array. Upper outlines that yield nothing add nothing.
    /// </summary>
    public static Vector2[][] PolygonLineCollidePolygonLine(Vector2[][] upperPoints, Vector2[] paramPoints)
    {
        List<Vector2[]> result = new List<Vector2[]>();

        foreach (Vector2[] upperpoint in upperPoints)
        {
            Vector2[][] intersec = PolygonLineCollidePolygonLine(upperpoint, paramPoints);

            if (intersec.Length > 0)
            {
                result.AddRange(intersec);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Wraps an outline as a closed ring of edges plus a Triangulator over the same points. Edge i
    /// runs from point i to point i+1.
    /// </summary>
    public class PolygonLine
    {
        public Triangulator triangulator;
        public Vector2[] points;
        List<Vector2> pointsList;
        /// <summary>
        /// Same length as points, because the last edge closes the ring.
        /// </summary>
        public Line2[] lines;
        /// <summary>
        /// Assumes at least one point. With one point, length is zero and the single edge runs from
        /// the point to itself.
        /// </summary>
        public PolygonLine(Vector2[] points)
        {
            this.points = points;
            this.pointsList = points.ToList();
            this.triangulator = new Triangulator(points);
            this.lines = new Line2[points.Length];

            int length = points.Length - 1;
            for (int i = 0; i < length; i++)
            {
                lines[i] = new Line2(points[i], points[i + 1]);
            }
            // Closing edge from the last point back to the first. For example, four points give
            // edges 0-1, 1-2, 2-3 and 3-0.
            lines[length] = new Line2(points[length], points[0]);
        }

        /// <summary>
        /// Asks the triangulator for a vertex index tied to the edge's two endpoint indices. The
        /// modulo wraps the last edge, so edge 3 of four points uses vertices 3 and 0. A negative
        /// answer becomes a NaN pair, which callers test for.
        /// </summary>
        public Vector2 getLineTriangulator(int lineID)
        {
            int fromID = lineID, toID = (lineID + 1) % pointsList.Count;
            int trig = triangulator.getTriangularPoint(fromID, toID);

            if (trig < 0)
            {
                return new Vector2(float.NaN, float.NaN);
            }
            return points[trig];
        }
    }
    /// <summary>
    /// One crossing between an edge of line1Polygon and an edge of line2Polygon. line1Index plus
    /// line1Percentage places the crossing along the first outline's perimeter, so 2.25 is a
    /// quarter of the way along edge 2; the line2 pair does the same for the second outline.
    /// </summary>
    public class PolyLineIntersec
    {
        public int line1Index,line2Index;
        public PolygonLine line1Polygon,line2Polygon;
        public Vector2 intersecPoint;
        public float line1Percentage;
        public float line2Percentage;
    }
    /// <summary>
    /// Every edge pair is tested, so cost grows with the product of the edge counts. Crossings are
    /// then sorted along both outlines and chained into closed outlines; with no crossings, the
    /// result is chosen by containment.
    /// </summary>
    public static Vector2[][] PolygonLineCollidePolygonLine(Vector2[] upperPoints, Vector2[] paramPoints)
    {
        PolygonLine upperPolyLine = new PolygonLine(upperPoints);
        PolygonLine paramPolyLine = new PolygonLine(paramPoints);

        List<PolyLineIntersec> intersecs = new List<PolyLineIntersec>();
        for (int u = 0; u < upperPolyLine.lines.Length; u++)
        {
            for (int p = 0; p < paramPolyLine.lines.Length; p++)
            {
                Line2 u_Line = upperPolyLine.lines[u], p_Line = paramPolyLine.lines[p];

                Vector2 intersecPoint = u_Line.intersec(p_Line);
                if (!float.IsNaN(intersecPoint.x))
                {
                    float upperLinePercentage, paramLinePercentage;

                    // A vertical upper edge has no x span, so its fraction is measured on y. For
                    // example, x from 0 to 4 with a crossing at x 1 gives 0.25.
                    if (u_Line.endPoint.x - u_Line.startPoint.x == 0)
                    {
                        upperLinePercentage = (intersecPoint.y - u_Line.startPoint.y) / (u_Line.endPoint.y - u_Line.startPoint.y);
                    }
                    else
                    {
                        upperLinePercentage = (intersecPoint.x - u_Line.startPoint.x) / (u_Line.endPoint.x - u_Line.startPoint.x);
                    }
                    // The param edge is measured on y by default and on x only when it is
                    // horizontal, the reverse of the upper edge's preference.
                    if (p_Line.endPoint.y - p_Line.startPoint.y == 0)
                    {
                        paramLinePercentage = (intersecPoint.x - p_Line.startPoint.x) / (p_Line.endPoint.x - p_Line.startPoint.x);
                    }
                    else
                    {
                        paramLinePercentage = (intersecPoint.y - p_Line.startPoint.y) / (p_Line.endPoint.y - p_Line.startPoint.y);
                    }

                    intersecs.Add(new PolyLineIntersec
                    {
                        line1Polygon = upperPolyLine,
                        line1Index = u,
                        line2Polygon = paramPolyLine,
                        line2Index = p,
                        intersecPoint = intersecPoint,
                        line1Percentage = upperLinePercentage,
                        line2Percentage = paramLinePercentage
                    });
                }
            }
        }

        if (intersecs.Count == 0)
        {
            // With no crossing found, one vertex settles containment: if upper's first vertex is
            // inside param, nothing of upper is returned.
            if (paramPolyLine.triangulator.pointInPolygon(upperPolyLine.lines[0].startPoint))
            {
                return new Vector2[0][];
            }
            else if (upperPolyLine.triangulator.pointInPolygon(paramPolyLine.lines[0].startPoint))
            {
                // Param's first vertex lies inside upper, so upper is returned as one outline
                // joined to the param ring by a bridge.
                return new Vector2[][] { concavePolygon(upperPolyLine, paramPolyLine) };
            }
            // Neither outline's first vertex is inside the other, so upper comes back unchanged.
            return new Vector2[][] { upperPolyLine.points };
        }

        // Both lists hold the same objects, ordered by perimeter position along upper and along
        // param. The tracer steps through them by neighbour index.
        var orderedUpper = intersecs.OrderBy(intersec => intersec.line1Index + intersec.line1Percentage).ToList();
        var orderedParam = intersecs.OrderBy(intersec => intersec.line2Index + intersec.line2Percentage).ToList();
        // A separate copy, so removing visited crossings leaves orderedUpper intact for IndexOf.
        var testList = orderedUpper.ToArray().ToList();

        List<Vector2[]> polygonByIntersec = new List<Vector2[]>();

        // Guards against a trace that never empties testList. The limit is ten passes per
        // crossing, after which the outlines built so far are returned.
        int errorLoopProtector = 0, errorMaxLoop = orderedUpper.Count * 10;
        while (true)
        {
            errorLoopProtector++;
            if (errorLoopProtector > errorMaxLoop)
            {
                Debug.Log("Error at While loop");
                break;
            }
            // Starts a trace at the first crossing not yet used by an earlier outline.
            var relatedIntersecs = getRelativeIntersecsPoint(orderedUpper.IndexOf(testList[0]), orderedUpper, orderedParam);
            foreach (var intersec in relatedIntersecs)
            {
                // Every crossing on this trace is marked used, so it cannot seed another outline.
                testList.Remove(intersec.intersec);
            }
            
            polygonByIntersec.Add(relativeIntersecsPointToPolygon(relatedIntersecs));
            if (testList.Count == 0) break;
        }
        return polygonByIntersec.ToArray();

    }

    /// <summary>
    /// Builds one outline that runs around upper and then around the param ring inside it. The two
    /// are linked where a cast from a param edge first meets upper. If no clear edge or hit is
    /// found, upper is returned unchanged.
    /// </summary>
    private static Vector2[] concavePolygon(PolygonLine upperPolyLine, PolygonLine paramPolyLine)
    {


        // Holds the chosen param edge index and a sign saying which end of that edge is clear, or
        // is empty.
        int[] nonIntersecLine = getNonIntersecLine(paramPolyLine);

        if (nonIntersecLine.Length == 0)
        {
            return upperPolyLine.points;
        }

        
        Line2 lineToCheck = paramPolyLine.lines[nonIntersecLine[0]];
        // The cast keeps the edge direction when the edge's end is clear (sign 1) and is reversed
        // when its start is clear (sign -1).
        Line2 inverseLineToCheck = nonIntersecLine[1] > 0 ? new Line2(lineToCheck.startPoint, lineToCheck.endPoint) : new Line2(lineToCheck.endPoint, lineToCheck.startPoint);
        List<PolyLineIntersec> intersecs = new List<PolyLineIntersec>();
        for (int u = 0; u < upperPolyLine.lines.Length; u++)
        {
            Vector2 intersecPoint = Line2.intersec(upperPolyLine.lines[u],false,true,false, inverseLineToCheck,false,false,true);
            // A vertical cast line has no x span, so its fraction is measured on y instead.
            float upperLinePercentage = inverseLineToCheck.endPoint.x - inverseLineToCheck.startPoint.x == 0 ?
                (intersecPoint.y - inverseLineToCheck.startPoint.y) / (inverseLineToCheck.endPoint.y - inverseLineToCheck.startPoint.y) :
                (intersecPoint.x - inverseLineToCheck.startPoint.x) / (inverseLineToCheck.endPoint.x - inverseLineToCheck.startPoint.x);

            // A NaN x marks no hit. The fraction computed for that case is discarded along with
            // it.
            if (!float.IsNaN(intersecPoint.x))
            {
                // Fields are reused here: line2 holds the upper edge, and line1Percentage holds
                // the fraction along the cast line rather than along an outline.
                PolyLineIntersec polyLineIntersec = new PolyLineIntersec
                {
                    line2Polygon = upperPolyLine,
                    line2Index = u,
                    intersecPoint = intersecPoint,
                    line1Percentage = upperLinePercentage
                };

                intersecs.Add(polyLineIntersec);
            }
        }

        if (intersecs.Count == 0)
        {
            return upperPolyLine.points;
        }
        else
        {
            // Sorting by cast fraction puts first the hit nearest the cast's start, and only that
            // hit is used.
            List<PolyLineIntersec> orderedIntersecs = intersecs.OrderBy(intersec => intersec.line1Percentage).ToList();


            var intersec = orderedIntersecs[0];

            Line2 intersecLine = intersec.line2Polygon.lines[intersec.line2Index];

            // Rotates upper's points so they start at the vertex after the hit edge. A hit on edge
            // 2 of five points begins at point 3, and a hit on edge 4 wraps to point 0.
            Vector2[] points2 = transposeArray(upperPolyLine.points, toPositive(intersec.line2Index + 1, upperPolyLine.points.Length));
            // Param points start at the clear edge's first vertex, so the ring is entered where
            // the bridge leaves it.
            Vector2[] paramPoints = transposeArray(paramPolyLine.points, nonIntersecLine[0]);

            Vector2 centerPoint = paramPolyLine.getLineTriangulator(nonIntersecLine[0]);
            Vector2 intersecTriangulatorPoint = upperPolyLine.getLineTriangulator(intersec.line2Index);
            

            // Signed angle from the clear edge's direction to its triangulator vertex, mapped into
            // -180..180. Its sign tells which side of the edge that vertex lies on.
            float centerPointAngle = Quaternion.FromToRotation(lineToCheck.endPoint - lineToCheck.startPoint, centerPoint - lineToCheck.startPoint).eulerAngles.z;
            if (centerPointAngle >= 180) centerPointAngle -= 360;

            // Same signed side test for the hit upper edge and its triangulator vertex.
            float intersecLineAngle = Quaternion.FromToRotation(intersecLine.endPoint - intersecLine.startPoint, intersecTriangulatorPoint - intersecLine.startPoint).eulerAngles.z;
            if (intersecLineAngle >= 180) intersecLineAngle -= 360;

            
            List<Vector2> list = new List<Vector2>();
            list.Add(intersec.intersecPoint);
            // When the two vertices lie on opposite sides of their edges, upper's points are added
            // forward; otherwise they are added reversed.
            if ((centerPointAngle < 0 && intersecLineAngle >= 0) || (centerPointAngle >= 0 && intersecLineAngle < 0)) list.AddRange(points2);
            else list.AddRange(points2.Reverse());
            // Repeating the hit point and then closing on paramPoints[0] forms the two-way bridge.
            // The outline runs: hit, upper ring, hit, param ring, first param point.
            list.Add(intersec.intersecPoint);
            list.AddRange(paramPoints);
            list.Add(paramPoints[0]);

            return list.ToArray();
        }
    }
    

    /// <summary>
    /// Rotates an array left, so element i comes from i + transpose, wrapped. For [a,b,c,d] and 1
    /// the result is [b,c,d,a]; a negative shift rotates the other way.
    /// </summary>
    private static T[] transposeArray<T>(T[] array,int transpose)
    {
        T[] transposedArray = new T[array.Length];

        for(int i = 0; i < array.Length;i++)
        {
            transposedArray[i] = array[toPositive(i+transpose, array.Length)];
        }

        return transposedArray;
    }

    /// <summary>
    /// Scans edges in order and returns the first one whose start or end side meets none of the
    /// non-adjacent edges. The result is {index, -1} for a clear start side and {index, 1} for a
    /// clear end side, with the start side checked first. An empty array means every edge is
    /// blocked on both sides.
    /// </summary>
    private static int[] getNonIntersecLine(PolygonLine polyline)
    {
        for (int i = 0; i < polyline.lines.Length; i++)
        {
            var lineToSearch = polyline.lines[i];
            int before = toPositive(i - 1, polyline.lines.Length), after = toPositive(i+1, polyline.lines.Length);
            Line2 lineToTest_before = polyline.lines[before];
            Line2 lineToTest_after = polyline.lines[after];
            bool intersec_before = false, intersec_after = false;

            for (int j = 0; j < polyline.lines.Length; j++)
            {
                // Neighbouring edges share an endpoint with the edge under test, so they are
                // skipped.
                if (j != i && j!=before && j != after)
                {
                    var testedLine = polyline.lines[j];

                    //Find Line at the start
                    if (!intersec_before)
                    {
                        Vector2 intersec = Line2.intersec(lineToSearch,true,false,false, testedLine,false,true, false);

                        if (!float.IsNaN(intersec.x))
                        {
                            intersec_before = true;
                        }
                    }

                    //Find Line at the end
                    if (!intersec_after)
                    {
                        Vector2 intersec = Line2.intersec(lineToSearch, false, false, true, testedLine, false, true, false);

                        if (!float.IsNaN(intersec.x))
                        {
                            intersec_after = true;
                        }
                    }

                    // Both sides are blocked, so the remaining edges cannot change the answer.
                    if (intersec_before && intersec_after)
                    {
                        break;
                    }
                }
            }
            if (!intersec_before)
            {
                return new int[] { i, -1 };
            }
            else if (!intersec_after)
            {
                return new int[] { i, 1 };
            }
        }

        return new int[0];
    }

    /// <summary>
    /// Joins the boundary stretches between consecutive stops of a trace into one outline, wrapping
    /// from the last stop back to the first.
    /// </summary>
    private static Vector2[] relativeIntersecsPointToPolygon(PolyLineIntersecProperty[] properties)
    {
        List<Vector2> result = new List<Vector2>();

        for (int i = 0; i < properties.Length; i++)
        {
            PolyLineIntersecProperty intersecProperty1 = properties[i];
            PolyLineIntersecProperty intersecProperty2 = properties[(i + 1) % properties.Length];

            // useColl1 picks whether the stretch follows the first (upper) or the second (param)
            // outline, and positive picks forward or backward along it.
            Vector2[] points = intersecProperty1.useColl1 ? getPointsColl1(intersecProperty1.intersec, intersecProperty2.intersec, intersecProperty1.positive) :
                                                            getPointsColl2(intersecProperty1.intersec, intersecProperty2.intersec, intersecProperty1.positive);
            result.AddRange(points);
            // Each stretch ends at the next stop's point, which the next stretch starts with, so
            // the last point is dropped to avoid doubles. After the final stretch, this also
            // removes the repeated starting point.
            result.RemoveAt(result.Count - 1);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Works out which way to walk each outline at the starting crossing, then traces the loop of
    /// crossings from there.
    /// </summary>
    private static PolyLineIntersecProperty[] getRelativeIntersecsPoint(int index, List<PolyLineIntersec> upperIntersecs, List<PolyLineIntersec> paramIntersecs)
    {
        Line2 upperLine = upperIntersecs[index].line1Polygon.lines[upperIntersecs[index].line1Index];
        Line2 paramLine = upperIntersecs[index].line2Polygon.lines[upperIntersecs[index].line2Index];
        Vector2 intersec = upperIntersecs[index].intersecPoint;

        // Upper's direction is judged against the param edge at this crossing, and param's
        // direction against the upper edge.
        bool upperPositive = isPositive(intersec, upperLine, upperIntersecs[index].line2Polygon, upperIntersecs[index].line2Index);
        bool paramPositive = isPositive(intersec, paramLine, upperIntersecs[index].line1Polygon, upperIntersecs[index].line1Index);

        return getRelativeIntersecsPoint(index, upperIntersecs, upperPositive, paramIntersecs, paramPositive);
    }

    /// <summary>
    /// Alternates between outlines. From a crossing on upper it steps to the neighbouring crossing
    /// in upper order (up if upperPositive, down otherwise), then to the neighbour in param order,
    /// and so on, until it reaches a crossing already in the list. Each stop records which outline
    /// the stretch leaving it follows.
    /// </summary>
    private static PolyLineIntersecProperty[] getRelativeIntersecsPoint(int index, List<PolyLineIntersec> upperIntersecs, bool upperPositive, List<PolyLineIntersec> paramIntersecs, bool paramPositive)
    {
        List<PolyLineIntersecProperty> intersecs = new List<PolyLineIntersecProperty>();

        var currentIntersecList = upperIntersecs;
        int currentIndex = index;

        intersecs.Add(new PolyLineIntersecProperty
        {
            intersec = currentIntersecList[index],
            positive = upperPositive,
            useColl1 = true
        });

        int errorLoopProtector = 0, errorMaxLoop = upperIntersecs.Count * 10;
        while (true)
        {
            errorLoopProtector++;
            if (errorLoopProtector > errorMaxLoop)
            {
                Debug.Log("Error at While loop");
                break;
            }

            if (currentIntersecList == upperIntersecs)
            {
                var nextIntersec = currentIntersecList[toPositive(currentIndex + (upperPositive ? 1 : -1), currentIntersecList.Count)];
                // Reaching a crossing already collected closes the loop. The comparison is by
                // reference, since all lists share the same objects.
                if (intersecs.Exists(intersec => intersec.intersec == nextIntersec)) break;
                intersecs.Add(new PolyLineIntersecProperty
                {
                    intersec = nextIntersec,
                    positive = paramPositive,
                    useColl1 = false
                });
                // After arriving along upper, the next stretch follows param, so the index is
                // looked up in param's order.
                currentIntersecList = paramIntersecs;
                currentIndex = currentIntersecList.IndexOf(nextIntersec);
            }
            else
            {
                var nextIntersec = currentIntersecList[toPositive(currentIndex + (paramPositive ? 1 : -1), currentIntersecList.Count)];
                if (intersecs.Exists(intersec => intersec.intersec == nextIntersec)) break;
                intersecs.Add(new PolyLineIntersecProperty
                {
                    intersec = nextIntersec,
                    positive = upperPositive,
                    useColl1 = true
                });
                currentIntersecList = upperIntersecs;
                currentIndex = currentIntersecList.IndexOf(nextIntersec);
            }
        }
        return intersecs.ToArray();
    }

    /// <summary>
    /// One stop on a traced loop: the crossing, whether the outgoing stretch follows line1Polygon
    /// (useColl1) or line2Polygon, and whether it walks forward in edge order.
    /// </summary>
    public class PolyLineIntersecProperty
    {
        public PolyLineIntersec intersec;
        public bool useColl1;
        public bool positive;
    }

    /// <summary>
    /// Returns the boundary points on the first outline between two crossings: the start crossing,
    /// the vertices passed, then the end crossing. If the walk yields edges 1, 2 and 3, the points
    /// are from, end of edge 1, end of edge 2, to.
    /// </summary>
    private static Vector2[] getPointsColl1(PolyLineIntersec from, PolyLineIntersec to,bool positive)
    {
        Debug.Log(from.line1Index + from.line1Percentage);
        Line2[] lines = positive ? subList(from.line1Polygon.lines, (from.line1Index + from.line1Percentage), to.line1Index + to.line1Percentage) :
                                   subListNegative(from.line1Polygon.lines, (from.line1Index + from.line1Percentage), to.line1Index + to.line1Percentage);

        Vector2[] points = new Vector2[lines.Length + 1];

        points[0] = from.intersecPoint;
        points[points.Length-1] = to.intersecPoint;

        for (int i = 1; i < points.Length - 1; i++)
        {
            // Walking backward, each edge is passed from end to start, so its start point is the
            // vertex reached.
            points[i] = positive ? lines[i - 1].endPoint : lines[i - 1].startPoint;
        }

        return points;
    }
    /// <summary>
    /// Same as getPointsColl1, but walks the second outline using the line2 fields.
    /// </summary>
    public static Vector2[] getPointsColl2(PolyLineIntersec from, PolyLineIntersec to, bool positive)
    {
        Debug.Log(from.line2Index + "_"+ from.line2Percentage);

        Line2[] lines = positive ? subList(from.line2Polygon.lines, (from.line2Index + from.line2Percentage), to.line2Index + to.line2Percentage) :
                                   subListNegative(from.line2Polygon.lines, (from.line2Index + from.line2Percentage), to.line2Index + to.line2Percentage);

        Vector2[] points = new Vector2[lines.Length + 1];

        points[0] = from.intersecPoint;
        points[points.Length - 1] = to.intersecPoint;

        for (int i = 1; i < points.Length - 1; i++)
        {
            points[i] = positive ? lines[i - 1].endPoint : lines[i - 1].startPoint;
        }

        return points;
    }

    /// <summary>
    /// Collects edges from perimeter position from toward _to, moving forward and wrapping around
    /// the array. The target is first moved up by whole laps until it is not behind from, so a walk
    /// from 3.5 to 1.2 on five edges is treated as running to 6.2.
    /// </summary>
    private static T[] subList<T>(T[] list, float from, float _to)
    {
        float to = _to;
       while(to < from)
        {
            to += list.Length;
        }

        List<T> result = new List<T>();
        float current = from;

        // Caps the walk at twenty steps per element in case the stop test never fires.
        int errorLoopProtector = 0, errorMaxLoop = list.Length * 20;
        while (true)
        {
            errorLoopProtector++;
            if (errorLoopProtector >= errorMaxLoop)
            {
                Debug.Log(" subList<T> error in While loop");
                break;
            }

            // Wraps the position into the array, so 6.5 on five edges falls on edge 1 at 0.5.
            float relativeCurrent = toPositive(current, list.Length);
            
            Debug.Log(relativeCurrent);
            int roundCurrent = Mathf.FloorToInt(relativeCurrent);

            result.Add(list[roundCurrent]);

            float previous = current;
            current += 1f;

            // The stop test is tried on both the raw and the wrapped positions, since either pair
            // may straddle the target.
            if (Line2.isBeetween(to, previous, current) || Line2.isBeetween(to,toPositive(previous, list.Length),toPositive(current, list.Length)))
            {
                int roundNext = Mathf.FloorToInt(toPositive(current, list.Length));
                int roundTo = Mathf.FloorToInt(toPositive(to, list.Length));

                // Adds the edge the target lies on, but only when the next step lands on that same
                // edge.
                if (roundTo == roundNext) result.Add(list[roundNext]);

                break;
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Mirror of subList that walks backward. The target is moved down by whole laps until it is
    /// not ahead of from, and each step lowers the position by one.
    /// </summary>
    private static T[] subListNegative<T>(T[] list, float from, float _to)
    {
        float to = _to;
        while (to > from)
        {
            to -= list.Length;
        }

        
        List<T> result = new List<T>();
        float current = from;

        int errorLoopProtector = 0, errorMaxLoop = list.Length * 20;
        while (true)
        {
            errorLoopProtector++;
            if (errorLoopProtector >= errorMaxLoop)
            {
                Debug.Log(" subListNegative<T> error in While loop");
                break;
            }

            float relativeCurrent = toPositive(current, list.Length);
            int roundCurrent = Mathf.FloorToInt(relativeCurrent);

            result.Add(list[roundCurrent]);

            float previous = current;
            current -= 1f;

            if (Line2.isBeetween(to, previous, current) || Line2.isBeetween(to, toPositive(previous, list.Length), toPositive(current, list.Length)))
            {
                int roundNext = Mathf.FloorToInt(toPositive(current, list.Length));
                int roundTo = Mathf.FloorToInt(toPositive(to, list.Length));

                if (roundTo == roundNext) result.Add(list[Mathf.FloorToInt(toPositive(current, list.Length))]);

                break;
            }
        }
        
        return result.ToArray();
    }


    /// <summary>
    /// Float modulo into 0..length. C#'s % keeps the dividend's sign, so negatives are shifted up;
    /// -0.5 with length 4 gives 3.5.
    /// </summary>
    private static float toPositive(float param,int length)
    {
        float result = param % length;

        if (result < 0) result += length;
        return result;
    }
    /// <summary>
    /// Integer wrap for indices: -1 with length 4 gives 3, and 5 gives 1.
    /// </summary>
    private static int toPositive(int param, int length)
    {
        if (param >= 0) return param % length;

        return (param % length) + length;
    }

    /// <summary>
    /// Decides the walk direction along line from the crossing. It returns true when line's end
    /// point lies on the opposite side of the other outline's edge from that edge's triangulator
    /// vertex. With no triangulator vertex it returns true.
    /// </summary>
    private static bool isPositive(Vector2 intersecPoint, Line2 line,PolygonLine paramPolyLine, int _paramLine)
    {
        Vector2 triangularPoint = paramPolyLine.getLineTriangulator(_paramLine);
        Line2 paramLine = paramPolyLine.lines[_paramLine];
        
        if (float.IsNaN(triangularPoint.x) || float.IsNaN(triangularPoint.y))
        {
            return true;
        }

        Vector2 triangularVector = (triangularPoint - intersecPoint);
        Vector2 startVector = line.startPoint - intersecPoint;
        Vector2 endVector = line.endPoint - intersecPoint;
        Vector2 paramLineVector = paramLine.endPoint - paramLine.startPoint;

        // FromToRotation between two vectors in the xy plane turns about z, so eulerAngles.z
        // mapped into -180..180 is a signed angle whose sign gives the side.
        float triangularAngle = Quaternion.FromToRotation(paramLineVector, triangularVector).eulerAngles.z;

        if (triangularAngle >= 180) triangularAngle -= 360;

        float angle2 = Quaternion.FromToRotation(paramLineVector, endVector).eulerAngles.z;
        if (angle2 >= 180) angle2 -= 360;

        if ((triangularAngle < 0 && angle2 >= 0) || (triangularAngle >= 0 && angle2 < 0))
        {
            return true;
        }

        return false;
    }


}
