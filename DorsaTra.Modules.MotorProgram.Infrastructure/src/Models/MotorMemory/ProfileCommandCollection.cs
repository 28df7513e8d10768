/*
 * Typed list of ProfileCommand objects that raises DataChanged before a remove or an indexed
 * replace, so handlers still see the list as it was; Add raises no event.
 */
using System.Collections;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class ProfileCommandCollection : CollectionBase
	{
		public delegate void DataChangedEventHandler();

		public event DataChangedEventHandler DataChanged;

		public int Add(ProfileCommand oProfileCommand)
		{
			return (InnerList.Add(oProfileCommand));
		}  

		public void Remove(ProfileCommand oProfileCommand)
		{
			DataChanged?.Invoke();
			InnerList.Remove(oProfileCommand);
		} 

		public ProfileCommand this[int index]
		{    
			get 
			{   
				return((ProfileCommand)InnerList[index]); 
			}   
			set 
			{   
				DataChanged?.Invoke();
				InnerList[index] = value;
			}
		}    
	}	 
}
