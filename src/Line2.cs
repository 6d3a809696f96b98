using UnityEngine;

/// <summary>
/// A 2D line defined by two points, with intersection tests for infinite lines, for bounded
/// segments, and for selected parts of each line.
/// </summary>
public class Line2 {
	public Vector2 startPoint;
	public Vector2 endPoint;
	/// <summary>
	/// These return references to the fields, so assigning through p1 or p2 changes startPoint or
	/// endPoint.
	/// </summary>
	public ref Vector2 p1 => ref startPoint;
	public ref Vector2 p2 => ref endPoint;

	public Line2(Vector2 startPoint,Vector2 endPoint){
		this.startPoint = startPoint;
		this.endPoint = endPoint;
	}

	public Vector2 intersecVector(Line2 line){
		return Line2.intersecVector (startPoint,endPoint, line.startPoint, line.endPoint);
	}

	/// <summary>
	/// Writes each line as a*x + b*y = c and solves with Cramer's rule, ignoring segment bounds.
	/// Example: (0,0)-(2,2) and (0,2)-(2,0) give det -8 and the point (1,1). Parallel or coincident
	/// lines return NaN.
	/// </summary>
	public static Vector2 intersecVector(Vector2 line1startPoint ,Vector2 line1endPoint ,Vector2 line2startPoint , Vector2 line2endPoint){
		Vector2 A = line1startPoint;
		Vector2 B = line1endPoint;
		Vector2 C = line2startPoint;
		Vector2 D = line2endPoint;
		float a1 = B.y - A.y;
		float b1 = A.x - B.x;
		float c1 = a1*(A.x)+ b1*(A.y);
		float a2 = D.y - C.y;
		float b2 = C.x - D.x;
		float c2 = a2*(C.x)+ b2*(C.y);
		float determinant = a1*b2 - a2*b1;
		if (determinant == 0)
		{
			// The lines are parallel.
			return new Vector2(float.NaN, float.NaN);
		}
		else
		{
			float x = ((b2*c1 - b1*c2)/determinant);
			float y = ((a1*c2 - a2*c1)/determinant);
			return new Vector2(x, y);
		}
	}

	/// <summary>
	/// Finds where the infinite lines cross, then keeps the point only if, on each line, it lies in
	/// a part whose flag is true: before start, between the ends, or after end.
	/// </summary>
	public static Vector2 intersec(Line2 line1,bool line1OverStart,bool line1Center,bool line1OverEnd,Line2 line2, bool line2OverStart,bool line2Center,bool line2OverEnd){
		Vector2 A = line1.startPoint;
		Vector2 B = line1.endPoint;
		Vector2 C = line2.startPoint;
		Vector2 D = line2.endPoint;
		float a1 = B.y - A.y;
		float b1 = A.x - B.x;
		float c1 = a1*(A.x)+ b1*(A.y);
		float a2 = D.y - C.y;
		float b2 = C.x - D.x;
		float c2 = a2*(C.x)+ b2*(C.y);
		float determinant = a1*b2 - a2*b1;
		if (determinant == 0)
		{
			// The lines are parallel.
			return new Vector2(float.NaN, float.NaN);
		}
		else
		{
			float x = ((b2*c1 - b1*c2)/determinant);
			float y = ((a1*c2 - a2*c1)/determinant);
			bool visible = true;

			// A horizontal line (a1 == 0) has constant y, so position along it is measured by x;
			// any other line is measured by y, which changes strictly along it.
			if (a1 == 0) {
				// At an endpoint more than one part matches, so the point is hidden if any
				// matching part's flag is false.
				if (!line1OverStart && isOverStart (x, A.x, B.x))
					visible = false;
				
				if (!line1Center && isBeetween (x, A.x, B.x))
					visible = false;
				
				if (!line1OverEnd && isOverEnd (x, A.x, B.x))
					visible = false;
			} else {
				if (!line1OverStart && isOverStart (y, A.y, B.y))
					visible = false;
				
				if (!line1Center && isBeetween (y, A.y, B.y))
					visible = false;
				
				if (!line1OverEnd && isOverEnd (y, A.y, B.y))
					visible = false;
			}

			if (a2 == 0) {
				if (!line2OverStart && isOverStart (x, C.x, D.x))
					visible = false;
				
				if (!line2Center && isBeetween (x, C.x, D.x))
					visible = false;
				
				if (!line2OverEnd && isOverEnd (x, C.x, D.x))
					visible = false;
			} else {
				if (!line2OverStart && isOverStart (y, C.y, D.y))
					visible = false;
				
				if (!line2Center && isBeetween (y, C.y, D.y))
					visible = false;
				
				if (!line2OverEnd && isOverEnd (y, C.y, D.y))
					visible = false;
			}
			if (visible)
				return new Vector2 (x, y);
			else
				return new Vector2 (float.NaN, float.NaN);
		}
	}

	public Vector2 intersec(Line2 line){
		// Uses the bounded segment test, not the infinite-line one.
		return Line2.intersec (startPoint, endPoint, line.startPoint, line.endPoint);
	}

	/// <summary>
	/// Tests two bounded segments. It first rejects by axis ranges, then checks both parameters in
	/// [0,1] without dividing, and returns the crossing point or NaN.
	/// </summary>
	public static Vector2 intersec(Vector2 p1,Vector2 p2,Vector2 p3,Vector2 p4){
		Vector2 P = Vector2.zero;
		// Store the values for fast access and easy equations-to-code conversion

		float a = p2.x - p1.x;
		float c = p3.x - p4.x;

		float min;
		float max;

		// Here min ends up holding the larger x of the first segment and max the smaller, so the
		// test below rejects when the x ranges do not overlap.
		if(a < 0){ 
			max = p2.x; 
			min = p1.x;}
		else { 
			min = p2.x; 
			max = p1.x;}
		if(c > 0){
			if( min < p4.x || p3.x < max)
				return new Vector2 (float.NaN, float.NaN);
		}else{
			if( min < p3.x || p4.x < max)
				return new Vector2 (float.NaN, float.NaN);
		}
		float b = p2.y - p1.y;
		float d = p3.y - p4.y;


		if(b < 0){ 
			max = p2.y; 
			min = p1.y;}
		else { 
			min = p2.y; 
			max = p1.y;}
		if(d > 0){
			if( min < p4.y || p3.y < max)
				return new Vector2 (float.NaN, float.NaN);
		}else{
			if( min < p3.y || p4.y < max)
				return new Vector2 (float.NaN, float.NaN);
		}

		float e = p1.x - p3.x;
		float f = p1.y - p3.y;
		// The intersection parameter on the first segment is denom/numer; comparing against numer
		// with matching signs keeps it between 0 and 1 without a division.
		float denom = d*e - c*f;
		float numer = (b*c - a*d);

		if (numer > 0) {
			if (denom < 0 || denom > numer) {
				return new Vector2 (float.NaN, float.NaN);
			}
		} else {
			if (denom > 0 || denom < numer) {
				return new Vector2 (float.NaN, float.NaN);
			}
		}



		// h/numer is the parameter on the second segment, checked against [0,1] the same way.
		float h = f*a - b*e;
		if (numer > 0) {
			if (h < 0 || h > numer) {
				return new Vector2 (float.NaN, float.NaN);
			}
		} else {
			if (h > 0 || h < numer) {
				return new Vector2 (float.NaN, float.NaN);
			}
		}
			
		// numer == 0 means the segments are parallel, so there is no single point.
		if (numer == 0) {
			return new Vector2 (float.NaN, float.NaN);
		} else {
			// Draws a 100-unit red ray upward from the hit for 10 seconds in the Scene view.
			Debug.DrawRay (new Vector2 (p1.x + denom * a / numer, p1.y + denom * b / numer), new Vector2 (0, 100), Color.red,10f);
			return new Vector2 (p1.x + denom *a/numer, p1.y + denom *b/numer);
		}
	}
	/// <summary>
	/// True when param lies at start or beyond it, away from end, for either direction of the
	/// range.
	/// </summary>
	private static bool isOverStart(float param,float start,float end){
		return (start<end && param<=start || start>=end && param>=start);
	}
	private static bool isOverEnd(float param,float start,float end){
		return (start<end &&  param>=end || start>=end && param <= end);
	}
	/// <summary>
	/// Inclusive range check that works whichever bound is larger.
	/// </summary>
	public static bool isBeetween(float param,float a,float b){
		return (param<=a && param>=b || param>=a && param <= b);
	}
}
