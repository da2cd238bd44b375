/*
 * Gathers hash-based pseudo-random helpers and noise functions built on Unity.Mathematics and a
 * Simplex noise source. The Voronoi variants test the 3x3 block of integer cells around the input
 * and report the nearest feature point. The octave helpers add layers at doubling frequency and
 * falling amplitude, divided by the summed amplitudes.
 */
using System;
using Noise;
using Unity.Mathematics;
using Random = Unity.Mathematics.Random;

public static class NoiseEx{
	static float2 N22(float2 P)
	{
		var p3 = math.frac(P.xyx * new float3(123.34f, 234.34f, 345.65f));
		p3 += math.dot(p3, p3 + 34.45f);
		return math.frac(new float2(p3.x * p3.y, p3.y * p3.z));
	}
	
	static float rand(float2 P) {
	    // Takes the fractional part of a scaled sine of a dot product, giving a value in [0,1)
	    // that repeats exactly for equal inputs.
	    return math.frac(math.sin(math.dot(P.xy, new float2(12.9898f, 78.233f))) * 43758.5453f);
	}

	public static float rand3(float3 point) {
		return math.frac(math.sin(math.dot(point, new float3(12.9898f, 78.233f, 53.824f))) * 43758.5453f);
	}

	public static float rand2(float2 point) {
		return math.frac(math.sin(math.dot(point.xy, new float2(12.9898f, 78.233f))) * 43758.5453f);
	}
	
	static long LCG(float value)
	{
		//<http://en.wikipedia.org/wiki/Linear_congruential_generator>
		const long a = 25214903917L;
		const long c = 11L;
		const long m = 281474976710656L;

		// Truncates value to a long before stepping, then keeps the low 48 bits.
		return (((long)value * a + c) % m) & 0xFFFFFFFFFFFF; 
	}
	
	static float2 hash2(float2 p) {
		return math.frac(math.sin(new float2(math.dot(p, new float2(127.1f, 311.7f)), math.dot(p, new float2(269.5f, 183.3f)))) * 43758.5453f);
	}
	
	public static (float distance, float2 cell) voronoi3(float2 point, float seed) {
		float2 i_point = math.floor(point);
		float2 f_point = math.frac(point);

		float2 minCell = math.float2(0);
		float minDistance = 8;
		
	    for (int y = -1; y <= 1; y++) {
		    for (int x = -1; x <= 1; x++) {
			    float2 neighbor = math.float2(x, y);
			    // This offset depends only on seed, so it shifts every cell's point alike.
			    float2 positionOffset = Random.CreateFromIndex(math.hash(new float2(seed, 9.145f))).NextFloat2();

			    float2 inputOffset = hash2(i_point + neighbor) + positionOffset;
			    float2 diff = neighbor + inputOffset - f_point;
			    // Squared distance is compared and returned, which avoids a square root.
			    float dist = math.dot(diff, diff);
			    if (dist < minDistance) {
				    minDistance = dist;
				    minCell = i_point + neighbor;
			    }
		    }
	    }

	    return (minDistance, minCell);
    }
    
    public static (float distance, float2 cell) voronoi2(float2 point, float time) {
	    float2 i_st = math.floor(point);
	    float2 f_st = math.frac (point);

	    float2 minCell = math.float2(0);
	    float minDistance = 8;
	    // Find the first cell
    
	    for (int j = -1; j <= 1; j++ ) {
		    for (int i = -1; i <= 1; i++ ) {
			    float2 neighbor = new float2(i,j);
			    float2 diff = hash2(i_st + neighbor);

			    // Each point oscillates over time within its cell, its phase taken from the cell
			    // hash, and stays inside [0,1] on both axes.
			    diff = 0.5f + 0.5f*math.sin(time + 6.2831f*diff);
            
			    float2 inputOffset = neighbor + diff - f_st;

			    float dist = math.dot(inputOffset, inputOffset);
			    if (dist < minDistance) {
				    minDistance = dist;
				    minCell = i_st + neighbor;
			    }
		    }
	    }

	    return (minDistance, minCell);
    }

    

    public static float voronoi(float2 P, float t = 0f, int seed = 0)
	{
		// The seed becomes a small third coordinate, so it changes results only through the final
		// rand3 call.
		float S = (float)seed / 1e9f;
		t += 10.0f;
		float g = 99999f;
		P *= 0.3f;
		// Here i holds the offset from the cell centre, in [-0.5,0.5), and f holds the integer
		// cell.
		float2 i = math.frac(P) - 0.5f;
		float2 f = math.floor(P);
		float2 c = math.float2(0);
		
		for (float x = -1f; x <= 1f; x++)
			for (float y = -1f; y <= 1f; y++)
			{
				float2 p = math.float2(y, x);
                float2 h = N22(f + p);
                float2 v = p + math.sin(h * t) * 0.5f;
				float d = math.length(i - v);
				if (d < g)
				{
					g = d;
					c = f + p;
				}
			}
		
		// Returns a random value for the winning cell, not the distance; g only serves to pick
		// that cell.
		return rand3(math.float3(c, S));
	}

    public static float2 snoiseDistortion(float2 position, float scale, float roughness, float2 seed) {
	    // Roughness 0 keeps the full scale and roughness 1 halves it; the result is then
	    // multiplied by scale again.
	    float neededScale = scale * math.remap(0, 1, 0.5f, 1, 1 - roughness);
	    float distX = snoiseOctaves(math.float3(position * neededScale, seed.x), 4, 0.9f);
	    float distY = snoiseOctaves(math.float3(position * neededScale, seed.y), 4, 0.9f);
	    float2 output = math.float2(distX, distY);
	    
	    return output * scale;
    }

    public static float snoiseOctaves(float3 position, int octaves, float persistence) {
	    
	    float value = 0;
	    float frequency = 1;
	    float amplitude = 1;
	    float maxValue = 0;
	    
	    for (int i = 0; i < octaves; i++) {

		    // Only x and y are scaled by frequency, and z stays fixed. With 4 octaves at 0.9 the
		    // divisor is 1+0.9+0.81+0.729 = 3.439.
		    value += (float)Simplex.Noise(position.x * frequency, position.y * frequency, position.z) * amplitude;
		    maxValue += amplitude;

		    amplitude *= persistence;
		    frequency *= 2;
	    }


	    return value / maxValue;
    }

    public static float octaves(float3 position, int octaves, float persistence, Func<float3, float> func) {
        
        float value = 0;
        float frequency = 1;
        float amplitude = 1;
        float maxValue = 0;
        
        for (int i = 0; i < octaves; i++) {

            // Unlike snoiseOctaves, all three coordinates are scaled. With octaves 0 the result is
            // 0/0, which is NaN.
            value += func(position * frequency) * amplitude;
            maxValue += amplitude;

            amplitude *= persistence;
            frequency *= 2;
        }

        return value / maxValue;
    }
		
}
