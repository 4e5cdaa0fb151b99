using Xamarin.Forms.Internals;
namespace Phone { class PhonePlatformServices : IPlatformServices {} }
