/*
 * Provides table-based sine and cosine with linear interpolation, plus factorials, combinations
 * and a Bézier curve built on them. The static constructor fills 50-entry trig tables across one
 * turn and a table holding 0! to 49!. Sin and Cos wrap the angle into [0, 2π), scale it to a table
 * position and interpolate between neighboring entries.
 */
using UnityEngine;

public class MathHelp {
	static readonly int MapQuality=50;
	static readonly int FactorialMaxValue=50;
	
	static float MapStep;
	static float[] SinMap;
	static float[] CosMap;
	static float[] TanMap;
	static float[] FactorialMap;
	
	static MathHelp() {
		// Index 48 lands on 2π, so for wrapped angles map_pos+1 stays inside the table. The step
		// is 2π/48 ≈ 0.1309.
		MapStep=(2*Mathf.PI)/(MapQuality-2);
		SinMap=new float[MapQuality];
		CosMap=new float[MapQuality];
		TanMap=new float[MapQuality];
		
		for(int i=0;i<MapQuality;i++) {
			SinMap[i]=Mathf.Sin(MapStep*i);
			CosMap[i]=Mathf.Cos(MapStep*i);
			TanMap[i]=Mathf.Tan(MapStep*i);
		}
		
		FactorialMap=new float[FactorialMaxValue];
		FactorialMap[0]=1;
		for(int i=1;i<FactorialMaxValue;i++) {
			FactorialMap[i]=i*FactorialMap[i-1];
		}
	}
	
	public static float Sin(float radian) {
		if (radian>=(2*Mathf.PI)) {
			// Keeps the fractional turn: 7 radians is 1.114 turns, which wraps to about 0.717.
			radian=DecimalPart((radian/(2*Mathf.PI)))*Mathf.PI*2;
		}
		else if (radian<0) {
			// Truncation goes toward zero, so one extra turn is added. Example: -1 gives
			// (1-0)·2π-1 ≈ 5.283.
			radian=(1-IntegerPart(radian/(2*Mathf.PI)))*Mathf.PI*2+radian;
		}
		float MapPos=radian/MapStep;
		
		int map_pos=(int)IntegerPart(MapPos);
		float map_frac=DecimalPart(MapPos);
		
		if (map_pos>=0 && map_pos<MapQuality) {
			return SinMap[map_pos]+map_frac*(SinMap[map_pos+1]-SinMap[map_pos]);
		}
		Debug.LogError(map_pos+" :: "+radian);
		return 0;
	}
	
	public static float Cos(float radian) {
		if (radian>=(2*Mathf.PI)) {
			radian=DecimalPart((radian/(2*Mathf.PI)))*Mathf.PI*2;
		}
		else if (radian<0) {
			radian=(1-IntegerPart(radian/(2*Mathf.PI)))*Mathf.PI*2+radian;
		}
		float MapPos=radian/MapStep;
		
		int map_pos=(int)IntegerPart(MapPos);
		float map_frac=DecimalPart(MapPos);
		
		if (map_pos>=0 && map_pos<MapQuality-1) {
			return CosMap[map_pos]+map_frac*(CosMap[map_pos+1]-CosMap[map_pos]);
		}
		Debug.LogError(map_pos+" :: "+radian+" :: "+MapPos);
		return 0;
	}
	
	public static float Factorial(int number) {
		if (number>=0 && number<=FactorialMaxValue-1) {
			return FactorialMap[number];
		}
		// Out-of-range input, including negatives, returns 1.
		return 1;
	}
	
	//returns c over n ::c select n
	public static float Combination(int c,int n) {
		// Example: Combination(4,2) = 24/(2·2) = 6.
		return Factorial(c)/(Factorial(c-n)*Factorial(n));
	}
	
	/// <summary>
	/// Both truncate toward zero, so DecimalPart(-1.25) is -0.25.
	/// </summary>
	public static float IntegerPart(float number) { return (int) number; }
	public static float DecimalPart(float number) { return number-(int) number; }
	
	/// <summary>
	/// Bernstein-weighted sum: a Bézier curve of degree cp.Length-1 that starts at the first point
	/// for flow 0 and ends at the last for flow 1.
	/// </summary>
	public static Vector2 SplineCurve(ref Vector2[] cp,float flow) {
		Vector2 result=Vector2.zero;
		for(int i=0;i<cp.Length;i++) {
			result+=(Combination(cp.Length-1,i))*Mathf.Pow(1-flow,cp.Length-1-i)*Mathf.Pow(flow,i)*cp[i];
		}
		return result;
	}
}
