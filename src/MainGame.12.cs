using System;
using Microsoft.Xna.Framework;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		public void MakePurchase()
		{
		}

		public void CheckIfPurchased()
		{
		}
	}
}
