// Stand-in for FastNoise (one-file noise library, global namespace): src only builds one and picks Perlin, never samples it.
public class FastNoise
{
    public enum NoiseType
    {
        Perlin
    }

    private readonly int _seed;
    private NoiseType _noiseType;

    public FastNoise(int seed)
    {
        _seed = seed;
    }

    public void SetNoiseType(NoiseType noiseType)
    {
        _noiseType = noiseType;
    }
}
