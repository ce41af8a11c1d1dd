/*
 * Finds the effect set behind a component or a player slot, switches effects off and polls whether
 * they are still running. GetEffectSet chooses where effects come from, and Stop turns off
 * emission across an effect's hierarchy. Each Is*Alive method checks one kind of effect, first on
 * the root component and then on the components found below it, so callers combine them as needed.
 * The private IsAlive overloads hold the per-kind test.
 */
using Fentera.Decals;
using UnityEngine;

public static class EffectUtils
{
  public static EffectSet GetEffectSet<T>(T a_component) where T : Component
  {
    // Sources are tried in a fixed order on the component's own GameObject: Controller, then
    // EffectSetProxy, then CombatApplicant, and null is returned if none is present.
    Controller controller = a_component.GetComponent<Controller>();
    if (controller != null)
    {
      return controller.EffectSet;
    }

    EffectSetProxy effectSetProxy = a_component.GetComponent<EffectSetProxy>();
    if (effectSetProxy != null)
    {
      return effectSetProxy.EffectSet;
    }

    CombatApplicant combatApplicant = a_component.GetComponent<CombatApplicant>();
    if (combatApplicant != null)
    {
      return combatApplicant.EffectSet;
    }

    return null;
  }

  public static EffectSet GetEffectSet(Controller a_controller, EffectSetSource a_effectSetSource)
  {
    PlayerController playerController = a_controller as PlayerController;
    // ReferenceEquals checks only whether the cast failed and skips Unity's overloaded null test;
    // a controller that is not a player returns its own set whatever source is asked for.
    if (ReferenceEquals(playerController, null))
    {
      return a_controller.EffectSet;
    }

    Inventory inventory = playerController.Inventory;

    switch (a_effectSetSource)
    {
      // Actor and Voice both resolve to the controller's own set.
      case EffectSetSource.Actor:
      case EffectSetSource.Voice:
        return a_controller.EffectSet;
      case EffectSetSource.Weapon:
        return inventory.Weapon.EffectSet;
      case EffectSetSource.Shield:
        // With any handedness other than OneHanded, Shield requests go to the weapon's set.
        return playerController.WeaponHandedness != Handedness.OneHanded ?
                inventory.Weapon.EffectSet :
                inventory.Shield.EffectSet;
      case EffectSetSource.Armour:
        // The armour, helm and artifact slots may be empty, so each returns null when nothing is
        // equipped there.
        Armour armour = inventory.Armour;
        return armour != null ? armour.EffectSet : null;
      case EffectSetSource.Helm:
        Helm helm = inventory.Helm;
        return helm != null ? helm.EffectSet : null;
      case EffectSetSource.Artifact:
        Artifact artifact = inventory.Artifact;
        return artifact != null ? artifact.EffectSet : null;
      default:
        return null;
    }
  }

  public static void Stop<T>(T a_effect) where T : Component
  {
    // Turning emission off stops new particles without clearing the ones already alive, so IsAlive
    // can stay true until they die out.
    Emit(a_effect, false);
  }

  public static bool IsAlive<T>(T a_effect) where T : Component
  {
    // Decals are checked before particle systems; audio, camera shake, trails and time dilation
    // have their own methods and are not part of this test.
    if (IsDecalAlive(a_effect))
    {
      return true;
    }

    ParticleSystem ps = a_effect.GetComponent<ParticleSystem>();
    // The root system counts only while its GameObject is active; GetComponentsInChildren below
    // also returns the root's own component and, by default, only active ones.
    if (ps != null && ps.gameObject.activeInHierarchy && IsAlive(ps))
    {
      return true;
    }

    foreach (ParticleSystem child in a_effect.transform.GetComponentsInChildren<ParticleSystem>())
    {
      if (IsAlive(child))
      {
        return true;
      }
    }

    return false;
  }

  public static bool IsAudioAlive<T>(T a_effect) where T : Component
  {
    foreach (AudioSource child in a_effect.GetComponentsInChildren<AudioSource>())
    {
      if (child != null && IsAudioAlive(child))
      {
        return true;
      }
    }

    return false;
  }

  public static bool IsDecalAlive<T>(T a_effect) where T : Component
  {
    Decal decal = a_effect.GetComponent<Decal>();
    if (decal != null && decal.gameObject.activeInHierarchy && IsAlive(decal))
    {
      return true;
    }

    foreach (Decal child in a_effect.transform.GetComponentsInChildren<Decal>())
    {
      if (IsAlive(child))
      {
        return true;
      }
    }

    return false;
  }

  public static bool IsCameraShakeAlive<T>(T a_effect) where T : Component
  {
    CameraShake camShake = a_effect.GetComponent<CameraShake>();
    if (camShake != null && camShake.gameObject.activeInHierarchy && IsAlive(camShake))
    {
      return true;
    }

    foreach (CameraShake child in a_effect.transform.GetComponentsInChildren<CameraShake>())
    {
      if (IsAlive(child))
      {
        return true;
      }
    }

    return false;
  }

  public static bool IsTrailAlive<T>(T a_effect) where T : Component
  {
    TrailWorldProxy trail = a_effect.GetComponent<TrailWorldProxy>();
    if (trail != null && trail.gameObject.activeInHierarchy && IsAlive(trail))
    {
      return true;
    }

    foreach (TrailWorldProxy child in a_effect.transform.GetComponentsInChildren<TrailWorldProxy>())
    {
      if (IsAlive(child))
      {
        return true;
      }
    }

    return false;
  }

  public static bool IsTimeDilationAlive<T>(T a_effect) where T : Component
  {
    TimeDilation timeDilation = a_effect.GetComponent<TimeDilation>();
    if (timeDilation != null && timeDilation.gameObject.activeInHierarchy && IsAlive(timeDilation))
    {
      return true;
    }

    foreach (TimeDilation child in a_effect.transform.GetComponentsInChildren<TimeDilation>())
    {
      if (IsAlive(child))
      {
        return true;
      }
    }

    return false;
  }

  private static void Emit<T>(T a_effect, bool a_start) where T : Component
  {
    foreach (ParticleSystem system in a_effect.GetComponentsInChildren<ParticleSystem>())
    {
      // The emission module is a handle onto the system, so setting enabled through this local
      // copy still changes the particle system.
      var e = system.emission;
      e.enabled = a_start;
    }

    foreach (Light light in a_effect.GetComponentsInChildren<Light>())
    {
      light.enabled = a_start;
    }

    foreach (TrailWorldProxy trail in a_effect.GetComponentsInChildren<TrailWorldProxy>())
    {
      trail.emit = a_start;
    }

    foreach (SoundEffectController sound in a_effect.GetComponentsInChildren<SoundEffectController>())
    {
      sound.emit = a_start;
    }

    foreach (SoundMixerSnapshotEffectController mixerSnapshot in a_effect.GetComponentsInChildren<SoundMixerSnapshotEffectController>())
    {
      mixerSnapshot.emit = a_start;
    }

    foreach (BillboardEffectController billboard in a_effect.GetComponentsInChildren<BillboardEffectController>())
    {
      billboard.emit = a_start;
    }

    foreach (ModelEffectController model in a_effect.GetComponentsInChildren<ModelEffectController>())
    {
      model.Hide();
    }

    foreach (ShaderPropertyTweenController shaderPropertyTween in a_effect.GetComponentsInChildren<ShaderPropertyTweenController>())
    {
      shaderPropertyTween.Stop();
    }
  }

  private static bool IsAlive(ParticleSystem a_particleSystem)
  {
    // A system is alive while it is not stopped and either still has particles or keeps emitting;
    // for example, a playing system with 0 particles and emission disabled fails this test.
    if (!a_particleSystem.isStopped && (a_particleSystem.particleCount > 0 || a_particleSystem.emission.enabled))
    {
      return true;
    }

    // Failing that, it is alive if any active direct child system is alive, checked recursively.
    // isStopped stays true only when every such child reports dead, so one child with 3 live
    // particles makes the whole system alive.
    bool isStopped = true;

    foreach (Transform child in a_particleSystem.transform)
    {
      ParticleSystem ps = child.GetComponent<ParticleSystem>();
      if (ps != null && ps.gameObject.activeInHierarchy)
      {
        isStopped &= !IsAlive(ps);
      }
    }

    return !isStopped;
  }

  private static bool IsAudioAlive(AudioSource a_audioSource)
  {
    return a_audioSource.isPlaying;
  }

  private static bool IsAlive(Decal a_decal)
  {
    return a_decal.IsVisible;
  }

  private static bool IsAlive(CameraShake a_cameraShake)
  {
    return a_cameraShake.IsActive;
  }

  private static bool IsAlive(TrailWorldProxy a_trail)
  {
    return a_trail.IsActive;
  }

  private static bool IsAlive(TimeDilation a_timeDilation)
  {
    return a_timeDilation.IsActive;
  }
}
