// Shows the reconnect dialog of ReconnectModal.razor while Blazor's connection to the server is lost, and lets the
// operator retry or resume the session.
const reconnectModal = document.getElementById('components-reconnect-modal');
reconnectModal.addEventListener('components-reconnect-state-changed', handleReconnectStateChanged);
document.getElementById('components-reconnect-button').addEventListener('click', retry);
document.getElementById('components-resume-button').addEventListener('click', resume);

function handleReconnectStateChanged(event) {
  const state = event.detail.state;
  if (state === 'show') {
    reconnectModal.showModal();
  } else if (state === 'hide') {
    reconnectModal.close();
  } else if (state === 'failed') {
    document.addEventListener('visibilitychange', retryWhenDocumentBecomesVisible);
  } else if (state === 'rejected') {
    location.reload();
  }
}

async function retry() {
  document.removeEventListener('visibilitychange', retryWhenDocumentBecomesVisible);
  try {
    // true: reconnected; false: the server was reached but no longer knows the session.
    if (!await Blazor.reconnect()) {
      if (await Blazor.resumeCircuit()) {
        reconnectModal.close();
      } else {
        location.reload();
      }
    }
  } catch {
    // The server can't be reached yet: try again when the page is shown next.
    document.addEventListener('visibilitychange', retryWhenDocumentBecomesVisible);
  }
}

async function resume() {
  try {
    if (!await Blazor.resumeCircuit()) {
      location.reload();
    }
  } catch {
    location.reload();
  }
}

async function retryWhenDocumentBecomesVisible() {
  if (document.visibilityState === 'visible') {
    await retry();
  }
}
