/*
 * On-delay timer: each Start call sets Q once xIN has stayed true dblPT seconds since its rising
 * edge, and ET holds elapsed seconds; a false xIN resets all state.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack
{
	internal class CTon
	{
		public void Start(bool xIN, double dblPT)
		{
			if( xIN && xFlanke == false)
			{
				xFlanke = true;
				// Ticks times 0.0001 gives milliseconds of the day, so the deadline is edge time
				// plus dblPT*1000 ms.
				dblStartTime = Convert.ToDouble(DateTime.Now.TimeOfDay.Ticks*0.0001)+dblPT*1000;
			}

			double actTime = Convert.ToDouble(DateTime.Now.TimeOfDay.Ticks*0.0001);
			if( xIN == true)
			{
				if( Q == false)
					ET = -(dblStartTime-dblPT*1000-actTime)/1000;

				if( actTime >= dblStartTime || ET < 0)
					Q = true;
				else
					Q = false;
			}
			else
			{
				Q = false;
				ET = 0;
				dblStartTime = 0;
				xFlanke = false;
			}
		}

		private double dblStartTime = 0;
		private bool xFlanke = false;
		public double ET = 0;
		public bool Q = false;
	}
}
