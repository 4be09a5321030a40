/*
 * Contract implemented by AEntity: Init plus get and set pairs for the integer ID, the name and
 * the image path.
 */
using System;

namespace WelnoVioLib
{
    public interface IEntity
    {
        void Init();
		Int32 GetID();
		void SetID(Int32 id);

		String GetName();
		void SetName(String szName);

		String GetImagePath();
		void SetImagePath(String szImagePath);		
    }
}
