/// <summary>
/// Sums or averages every slot, counting unwritten default zeros, so Average always divides by full
/// capacity.
/// </summary>
public class FloatBuffer : FixedBuffer<float>
{
     public FloatBuffer(int length) : base(length) { }

     public float Total()
     {
         float b = 0;
         for (int i = 0; i < this.buffer.Length; i++)
             b += this.buffer[i];

         return b;
     }
     public float Average()
     {
         return Total() / this.buffer.Length;
     }
}
