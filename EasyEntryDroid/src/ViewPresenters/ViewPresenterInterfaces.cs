/*
 * Declares presenter contracts: IViewPresenter adds closing a view model to MvvmCross presenting,
 * and IAppViewPresenter registers presenters by view-model type or removes them.
 */
using System;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;

namespace EasyEntry.Droid.ViewPresenters
{
	public interface IViewPresenter:IMvxViewPresenter
	{
		void Close (IMvxViewModel viewModel);
	}

	public interface IAppViewPresenter
	{
		void Register(Type viewModelType,IViewPresenter presenter);
		void Unregister (IViewPresenter presenter);
	}
}
