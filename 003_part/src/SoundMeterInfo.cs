using UnityEngine;

[System.Serializable]
public class SoundMeterInfo : MonoBehaviour
{
	[HideInInspector] public float highestPeak = 0f;
	[HideInInspector] public float rms = 0f;
		
	private int lengthOfSamples = 0;
	private float[] sampleBatch;
	private bool soundOnline = false;
	
	// One cycle of Default delay at 48000kHz + some extra part for RMS
	const int rmsSamples = 240 * 60;
	
	// The two first samples are somewhat not what we need so we ignore them.
	private bool hasIgnoredFirstSample = false;
	
	public void Awake()
	{
		AudioListener listener = gameObject.GetComponent<AudioListener>();
		
		if( audio && audio.enabled )
		{
			// Try to minimize the two first values
			audio.enabled = false;
			audio.enabled = true;
		}
		else if (listener)
		{
			// Try to minimize the two first values
			listener.enabled = false;
			listener.enabled = true;
		}
		
		sampleBatch = new float[rmsSamples];
		soundOnline = true;
		highestPeak = 0f;
	}
	
    public void OnAudioFilterRead(float[] _data, int _channels) {
    	if(soundOnline)
    	{
			int dataIndex = 0;
			
			for( int i = 0; i < _data.Length; i++ )
			{
	    		// Once the window is full, RMS is computed and the window restarts from index 0.
	    		if( (lengthOfSamples + dataIndex) >= rmsSamples ) {
		    		RMS(sampleBatch);
		    		dataIndex = 0;
		    		lengthOfSamples = 0;
	    		}
	    		
	    		if( hasIgnoredFirstSample )
	    		{
	    			sampleBatch[lengthOfSamples + dataIndex] = _data[i];
	    		}
	    		else
	    		{
	    			// Only the first sample ever received is replaced by zero; later ones are
	    			// stored as is.
	    			sampleBatch[lengthOfSamples + dataIndex] = 0;
	    			hasIgnoredFirstSample = true;
	    		}
	    		
	    		dataIndex++;	
	    		
	    		// highestPeak is kept in decibels and converted back to linear for the comparison.
	    		// It only ever rises after Awake.
	    		if ( Mathf.Abs(_data[i]) > SoundTool.DecibelToLinear(highestPeak) )
	    		{
	    			float p = Mathf.Abs(_data[i]);
	    			highestPeak = SoundTool.LinearToDecibel(p);
	    		}
			}
			
    		lengthOfSamples += dataIndex;
		}
    }

	public void RMS(float[] samples)
	{
		float s = 0;
		
		for( int i = 0; i < samples.Length; i++ )
		{
			s += samples[i] * samples[i];
		}
		
		// The divisor is always the full window length, because RMS runs only when the window is
		// full.
		s /= samples.Length;	

		rms = SoundTool.LinearToDecibel(Mathf.Sqrt(s));
	}
}
